namespace RENTAREL
{
    // 资源信息
    public class ResData
    {
        // 资源名称
        public string Name { get; set; }

        // 资源md5
        public string Md5 { get; set; }

        // 资源大小
        public int Size { get; set; }
    }

    // 构建包信息
    public class BuildInfo
    {
        // 构建包路径
        public string Path;

        // 构建包绝对路径
        public string FullPath;

        // 构建包名称
        public string Name;
    }

    // 项目构建信息
    public class ProInfo
    {
        // 项目名称
        public string proName;

        // 项目版本
        public int Version;
    }
    

    
}

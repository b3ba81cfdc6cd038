namespace Network {
    //登陆返回
    public class UserInfo
    {
        /// <summary>
        /// code 0 means success. JsonMapper fills these public fields from the login reply.
        /// </summary>
        public int code;
        public string msg;
        public UserInfoData data;
    }
    public class UserInfoData
    {
        public int user_id;
        public string user_name;
    }
}

/*
 * Copies a RenderTexture held by Com into a new CPU-side Texture2D and writes the PNG-encoded
 * bytes under Application.persistentDataPath. SavePictrue reads Com.m_renGet and names the file by
 * index; SaveWinPictrue reads Com.m_renWin and always writes the same file. SetCom must run first.
 */
using UnityEngine;

namespace RENTAREL
{
    public class PictureHandle
    {
        private MainMono Com;
        public PictureHandle()
        {

        }
        public Texture2D SavePictrue(int index)
        {
            return __SavePictrue(index);
        }
        public Texture2D SaveWinPictrue()
        {
            return __SaveWinPictrue();
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }
        public void SetCom(MainMono com)
        {
            Com = com;
        }
        private Texture2D __SavePictrue(int index)
        {
            RenderTexture rt = Com.m_renGet;
            // ReadPixels copies from whichever RenderTexture is active, so this one is made active
            // first. The full width and height are captured, each call overwrites
            // House{index}.jpg, and a new Texture2D is returned each time.
            RenderTexture.active = rt;
            Texture2D t2d = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
            t2d.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            t2d.Apply();
            byte[] bytes = t2d.EncodeToPNG();
            string path = Application.persistentDataPath + "/House" + index + ".jpg";
            System.IO.File.WriteAllBytes(path, bytes);
            Debug.Log(string.Format("截屏了一张照片: {0}", path));
            return t2d;
        }
        private Texture2D __SaveWinPictrue()
        {
            RenderTexture rt = Com.m_renWin;
            RenderTexture.active = rt;
            Texture2D t2d = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
            t2d.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            t2d.Apply();
            byte[] bytes = t2d.EncodeToPNG();
            string path = Application.persistentDataPath + "/" + "Win" + ".jpg";
            System.IO.File.WriteAllBytes(path, bytes);
            return t2d;
        }

        private void __RemoveAtAll()
        {
        }

    }
}

/*
 * Signs a score upload: score, id and star count are joined with a fixed key, MD5-hashed and
 * returned as lowercase hex, using one lazily created shared instance.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace RalteRix.Core
{
    public class DataUpLoad
    {
        private DataUpLoad()
        {
            m_Sb = new StringBuilder();
            m_Md5 = System.Security.Cryptography.MD5.Create();
        }
        private static readonly object syncObject = new object();
        private static DataUpLoad s_Instance;
        public static DataUpLoad GetInstance()
        {
            if (s_Instance == null)
            {
                lock (syncObject)
                {
                    // Checked again under the lock so two threads that both saw null create only
                    // one instance.
                    if (s_Instance == null)
                    {
                        s_Instance = new DataUpLoad();
                    }
                }
            }
            return s_Instance;
        }
        private StringBuilder m_Sb;
        private MD5 m_Md5;
        private string m_Key = "YOUR_SIGNING_KEY";
        public string GetString(string score,string id,string starNum)
        {
            // Clears text left by the previous call.
            m_Sb.Length = 0;
            m_Sb.Append(score);
            m_Sb.Append(id);
            m_Sb.Append(starNum);
            m_Sb.Append(m_Key);
            byte[] b = Encoding.ASCII.GetBytes(m_Sb.ToString());
            byte[] d = m_Md5.ComputeHash(b);
            // MD5 gives 16 bytes, so the hex result is 32 characters.
            m_Sb.Length = 0;
            for(int i=0;i<d.Length;i++)
            {
                m_Sb.Append(d[i].ToString("X2"));
            }
            // X2 writes byte 171 as "AB"; ToLower makes it "ab".
            return m_Sb.ToString().ToLower();
        }

    }
}

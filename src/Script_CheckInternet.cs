using UnityEngine;
using System.Net;
using System.IO;
using UnityEngine.UI;

public class Script_CheckInternet : MonoBehaviour {
    // The page the check asks for; a setting, so a run can point it elsewhere
    public static string address = @"http://www.google.com";

    public static bool beginCheck()
    {
        string connection = checkInternet();
        if (connection == string.Empty)
        {
            return false;
        }
        // A reachable page that lacks this marker in its first 80 characters, such as a login
        // portal, counts as offline.
        if (!connection.Contains("schema.org/WebPage"))
        {
            return false;
        }
        return true;
    }

    private static string checkInternet()
    {
        string html = string.Empty;
        HttpWebRequest request = (HttpWebRequest)WebRequest.Create(address);
        request.Timeout = 5000;
        request.ReadWriteTimeout = 5000;
        try
        {
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                // Only 2xx codes count as success.
                bool isSuccess = (int)response.StatusCode < 300 && (int)response.StatusCode >= 200;
                if (isSuccess)
                {
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        //We are limiting the array to 80 so we don't have
                        //to parse the entire html document
                        char[] cs = new char[80];
                        // Characters not filled by ReadBlock stay as '\0' in the array and are still
                        // appended.
                        reader.ReadBlock(cs, 0, cs.Length);
                        foreach (char ch in cs)
                        {
                            html += ch;
                        }
                    }
                }
            }
        }
        catch
        {
            return string.Empty;
        }
        return html;
    }
}

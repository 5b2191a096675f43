/*
 * Uploads a local file to object storage with short-lived credentials. PutFile first fetches a
 * JSON credential document over HTTP, then builds an OssClient from its key id, secret, security
 * token and endpoint. It stores the file in the returned bucket under a fixed prefix. The result
 * is true only when PutObject succeeds; every failure is logged and returns false.
 */
using System;
using System.Text;

using System.Net;

using Aliyun.OSS;
using Aliyun.OSS.Common;

using Newtonsoft.Json.Linq;


namespace ZALRELIN.Common.DataCollect
{
    public class AliyunOssPutFile
    {
        const string aliyunDataUrl = "https://transfer-api.example/v1/aliyun/log-sts?timestamp="; //没有/的结尾  

        static string GetTimeStamp()
        {
            // Seconds from 1970-01-01 to the local clock time, rounded to the nearest whole second
            // by Convert.ToInt64 and sent as the query value.
            return Convert.ToInt64((DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
        }

        public static bool PutFile(string postPath, string zipFile)
        {
            using (WebClient wc = new WebClient())
            {

                try
                {

                    wc.Encoding = Encoding.UTF8;
                    wc.Headers.Add(HttpRequestHeader.ContentType, "application/json");

                    string url = aliyunDataUrl + GetTimeStamp();
                    string jobject = wc.DownloadString(url);

                    if (jobject.Length > 0)
                    {

                        // JObject.GetValue returns null for a missing key, so each ToString here
                        // throws when a field is absent. StatusCode must also parse as an integer,
                        // and any such failure falls to the outer catch and yields false.
                        JObject jsonContent = JObject.Parse(jobject);
                        Convert.ToInt32(jsonContent.GetValue("StatusCode").ToString());
                        string id = jsonContent.GetValue("AccessKeyId").ToString();
                        string secret = jsonContent.GetValue("AccessKeySecret").ToString();
                        jsonContent.GetValue("Expiration").ToString();
                        string security = jsonContent.GetValue("SecurityToken").ToString();
                        string bucket = jsonContent.GetValue("Bucket").ToString();
                        string point = jsonContent.GetValue("Endpoint").ToString();
                        jsonContent.GetValue("LocalEndpoint").ToString();

                        // Object keys are postPath under the "dx_connect/" prefix, so postPath
                        // should not start with a slash.
                        string objectName = "dx_connect/" + postPath;


                        System.Console.WriteLine("log oss info received");

                        OssClient client = new OssClient(point, id, secret, security);

                        try
                        {
                            client.PutObject(bucket, objectName, zipFile);
                            Loger.Trace("oss_client Put object succeeded");
                            return true;
                        }
                        catch (Exception ex)
                        {
                            Loger.Trace("oss_client Put object failed, {0}", ex.Message);
                        }
                    }
                    else
                    {
                        Loger.Trace("get aliyunDataUrl data fail."+ url);
                    }

                }
                catch (Exception ex)
                {
                    Loger.Error("aliyunDataUrl error: ", ex.Message);
                }

            }
            // Reached after an empty credential response, a failed upload or any exception.
            return false;
        }
    }
}

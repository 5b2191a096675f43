/*
 * Produces a QR code bitmap for a string. It first renders locally with the ThoughtWorks encoder.
 * If that throws, it posts the string to a remote API and decodes the base64 image that comes
 * back. When neither path yields an image, callers get a blank 256x256 bitmap instead of an
 * exception.
 */
using System;
using System.Drawing;
using System.IO;
using System.IO.Extensions;
using System.Text;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Syromex.Common.IO;

namespace ZALRELIN.Common
{
    /// <summary>
    /// 二维码生成帮助类
    /// </summary>
    public static class QRCodeEncoderHelper
    {
        /// <summary>
        /// 上传数据str生成二维码服务器api
        /// </summary>
        private const string postCreateQRUrl = "https://qr-api.example/manager/v1/create-qr";
        /// <summary>
        /// 生成二维码图片
        /// </summary>
        /// <param name="strData">需要生成的数据字符串</param>
        /// <param name="cachLoaclPath">本地存储路径，当ThoughtWorks生成失败，走网络请求生成二维码，生存图片存储本地路径 （非必填）</param>
        /// <returns>数据对应的二维码Bitmap对象</returns>
        public static Bitmap GenerateQRCodeBitmap(String strData, String cachLoaclPath = "")
        {
            // Any exception from local encoding, such as data too long for a QR version, is only
            // logged, so control falls through to the web fallback.
            try
            {
                return QRCodeEncoderBitmap(strData);
            }
            catch (Exception error)
            {
                Loger.Trace("QRCodeEncoderHelper.QRCodeEncoderBitmap Exception:" + error.ToString());
            }
            // 三方工具生成二维码失败，走服务器生成
            return WebGetQRCode(strData, cachLoaclPath);
        }
        /// <summary>
        /// 网络请求生成二维码
        /// </summary>
        /// <param name="allData">二维码数据</param>
        /// <param name="cachLoaclPath">服务器生成的二维码图片本地保存路径</param>
        /// <returns>二维码图片</returns>
        public static Bitmap WebGetQRCode(string allData, String cachLoaclPath = "")
        {
            try
            {
                // JsonConvert.ToString quotes and escapes the value, so input like a"b becomes the
                // body {"data":"a\"b"}.
                String jsonStr = String.Format("{{\"data\":{0}}}", JsonConvert.ToString(allData));
                String response = HttpHelper.Instance.Post(postCreateQRUrl, Encoding.UTF8.GetBytes(jsonStr));
                // An empty response, or a JSON reply with no "data" property, skips decoding and
                // ends at the blank-bitmap return below.
                if (response.Length > 0)
                {
                    JObject jsonReturn = JObject.Parse(response);

                    if (jsonReturn.Property("data") != null)
                    {
                        // 请求返回的base64格式图片数据
                        string base64 = jsonReturn["data"].ToString();
                        // 将base64转化为Bitmap对象
                        byte[] bytes = Convert.FromBase64String(base64);
                        // GDI+ needs the source stream to stay open for an image's lifetime, so
                        // the image is copied into a new Bitmap before the stream is disposed.
                        using (var memoryStream = new MemoryStream(bytes, 0, bytes.Length))
                        {
                            Image bitmap = Image.FromStream(memoryStream);
                            // 将图片保存到本地
                            try
                            {
                                // Caching is optional: an empty path skips saving, and any save
                                // failure is swallowed so the decoded image is still returned.
                                if (cachLoaclPath.Length > 0)
                                {
                                    bitmap.Save(cachLoaclPath);
                                }
                            }
                            catch { }
                            return new Bitmap(bitmap);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                // Network, JSON parsing and base64 errors all end here and yield the blank image
                // rather than propagating.
                Loger.Trace("QRCodeEncoderHelper.WebGetQRCode Exception:" + error.ToString());
            }
            return new Bitmap(256, 256);
        }

        /// <summary>
        /// 使用开源库ThoughtWorks生成二维码图片
        /// </summary>
        /// <param name="strData">需要生成的数据字符串</param>
        /// <returns>二维码图片</returns>
        public static Bitmap QRCodeEncoderBitmap(string strData)
        {
            // Unlike the other two methods, encoder exceptions propagate from here to the caller.
            Bitmap image;
            ThoughtWorks.QRCode.Codec.QRCodeEncoder qRCodeEncoder = new ThoughtWorks.QRCode.Codec.QRCodeEncoder();
            // 二维码编码方式
            qRCodeEncoder.QRCodeEncodeMode = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ENCODE_MODE.BYTE;
            // 二维码像素点大小
            qRCodeEncoder.QRCodeScale = 4;
            // 设置高容错性测试，识别率高，数据变化可控制二维码的生成版本,Version=0时生成的二维码会根据数据自动生成合适的版本
            qRCodeEncoder.QRCodeVersion = 0;
            // 高容错率二维码,二维码中间可嵌入图片，取值L M Q H,容错率逐渐升高
            qRCodeEncoder.QRCodeErrorCorrect = ThoughtWorks.QRCode.Codec.QRCodeEncoder.ERROR_CORRECTION.M;
            // 二维码背景色
            qRCodeEncoder.QRCodeBackgroundColor = Color.White;
            // 二维码点的颜色
            qRCodeEncoder.QRCodeForegroundColor = Color.Black;
            image = qRCodeEncoder.Encode(strData, Encoding.UTF8);
            return image;
        }
    }
}

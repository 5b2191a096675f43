/*
 * Runs external programs and returns their captured text output. RunCmd passes a command line to
 * the platform shell, cmd.exe on Windows or /bin/sh elsewhere, and returns stdout followed by
 * stderr. RunOtherProcessTool starts an executable directly and returns only its stdout, decoded
 * with a chosen encoding. Both wait for the process to exit before returning.
 */
using System.Diagnostics;
using System.Text;

namespace ZALRELIN.Common
{
    public static class RunHelper
    {
        /// <summary>
        /// 执行cmd命令
        /// </summary>
        /// <param name="cmd"></param>
        /// <returns></returns>
        public static string RunCmd(string cmd)
        {
            // Trailing ampersands are removed, so "dir &&" becomes "dir" and the shell never sees
            // a dangling operator.
            cmd = cmd.Trim().TrimEnd(new char[] { '&' });

            string output;
            using (var p = new Process())
            {
                if (Syromex.Library.OperatingSystemInfo.IsWindowsOS)
                {
                    p.StartInfo.FileName = "cmd.exe";
                    p.StartInfo.Arguments = " /C " + cmd;
                }
                else
                {
                    p.StartInfo.FileName = "/bin/sh";
                    // The whole command is wrapped in double quotes for -c, so embedded double
                    // quotes are backslash-escaped to keep it one argument.
                    p.StartInfo.Arguments = "-c \"" + cmd.Replace("\"", "\\\"") + "\"";
                }

                p.StartInfo.UseShellExecute = false;//必须禁用操作系统外壳程序
                p.StartInfo.RedirectStandardInput = true;//接受来自调用程序的输入信息
                p.StartInfo.RedirectStandardOutput = true;//由调用程序获取输出信息
                p.StartInfo.RedirectStandardError = true;//重定向标准错误输出
                p.StartInfo.CreateNoWindow = true;//不显示程序窗口
                p.Start();
                var error = p.StandardError.ReadToEndAsync();//同时读取错误输出，避免其管道写满后进程阻塞
                // Stdout is read synchronously while the stderr task runs, and the result is
                // stdout text immediately followed by stderr text. Exceptions here are not caught.
                output = p.StandardOutput.ReadToEnd() + error.Result;
                p.WaitForExit();
                p.Close();
                return output;
            }

        }

        /// <summary>
        /// 运行其他三方进程工具
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="Arguments"></param>
        /// <returns></returns>
        public static string RunOtherProcessTool(string filename, string Arguments)
        {
            // Decodes stdout with Encoding.Default, the platform's default encoding.
            return RunOtherProcessTool(filename, Arguments, Encoding.Default);
        }

        /// <summary>
        /// 运行其他三方进程工具,制定返回内容编码格式
        /// </summary>
        /// <param name="filename">文件名,例如curl</param>
        /// <param name="Arguments">参数，-103,--cookie，例如：curl -103 https://api.icloud.com/refreshWebAuth --cookie Cookies.txt，filename为curl，Arguments：-103,--cookie，相当于“curl -103 https://api.icloud.com/refreshWebAuth --cookie Cookies.txt”三方进程执行命令</param>
        /// <returns></returns>
        public static string RunOtherProcessTool(string filename, string Arguments, Encoding encoding)
        {
            try
            {
                using (Process p = new Process())
                {
                    p.EnableRaisingEvents = false;
                    p.StartInfo.FileName = filename;
                    p.StartInfo.Arguments = Arguments;
                    p.StartInfo.RedirectStandardOutput = true;     // 重定向标准输出流
                    p.StartInfo.RedirectStandardError = true;      // 重定向标准错误流
                    p.StartInfo.UseShellExecute = false;          // 是非使用操作系统shell启动
                    p.StartInfo.StandardOutputEncoding = encoding; // 标准输出编码格式
                    p.Start();
                    // No ErrorDataReceived handler is attached, so stderr lines are discarded and
                    // never appear in the result.
                    p.BeginErrorReadLine();                        // 读走标准错误流，避免其管道写满后进程阻塞
                    string output = p.StandardOutput.ReadToEnd();
                    p.WaitForExit();
                    p.Close();
                    return output;
                }
            }
            catch (System.Exception error)
            {
                Syromex.Library.Tracer.TraceError("RunOtherProcessTool.Exception:", error);
                // Start failures, such as an executable that can't be found, are logged and turned
                // into an empty string.
                return "";
            }
        }

    }
}

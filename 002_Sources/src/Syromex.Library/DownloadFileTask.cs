namespace Syromex.Library {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Threading;
    using ZALRELIN.Device;
    using ZALRELIN.Tasks.Download;

    /// <summary>
    /// D7を使用し、ダウンロード行うクラス
    /// </summary>
    public class DownloadFileTask : AsyncTask, IDownloadFileTask, ISchedulableAsyncTask, IAsyncTask, IAsyncResult, IAsyncTaskEvents, ISyncTaskEvents, IDisposable {
        private const string ContentDispositionHeader = "Content-Disposition"; 

        private const string FileNameKey = "filename="; 

        private const string TempExtension = ".wafdl"; 

        /// <summary>
        /// ダウンロード先のURLデータ
        /// </summary>
        private string m_url; 

        private string m_referer; 

        private string m_userAgent; 

        private string m_virtualFile; 

        private string m_fileName; 

        private string m_extension; 

        private string m_localPath; 

        private string m_tempPath; 

        private string m_folder; 

        private long m_fileSize; 

        private long m_downloadedSize; 

        private DownloadFileExistBehavior m_mode; 

        private DateTime m_startTime; 

        private DateTime m_resumedTime; 

        private TimeSpan m_elapsed; 

        private string m_cookie = string.Empty; 

        private int m_progressInterval = 200; 

        private int m_speed; 

        private WebRequest m_request; 

        private WebResponse m_response; 

        /// <summary>
        /// <see cref="DownloadFileTask"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="path">ダウンロード先のパス(ファイルも含む)</param>
        /// <param name="url">ダウンロードを行う先のURL</param>
        /// <param name="referer">ブラウザなどの参照先</param>
        /// <param name="mode">保存モード</param>
        /// <param name="sender">イベント送信先</param>
        public DownloadFileTask(string path, string url, string referer, DownloadFileExistBehavior mode, object sender) : this(Path.GetDirectoryName(path), Path.GetFileName(path), url, referer, mode, sender) {
        }

        /// <summary>
        /// <see cref="DownloadFileTask"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="folder">ダウンロード先のフォルダ</param>
        /// <param name="vfile">ダウンロード後のファイルの名前</param>
        /// <param name="url">ダウンロードを行う先のURL</param>
        /// <param name="referer">ブラウザなどの参照先</param>
        /// <param name="mode">保存モード</param>
        /// <param name="sender">イベント送信先</param>
        public DownloadFileTask(string folder, string vfile, string url, string referer, DownloadFileExistBehavior mode, object sender) {
            m_folder = folder;
            m_virtualFile = vfile;
            m_url = url;
            m_referer = referer;
            m_mode = mode;
            userState = sender;
            m_startTime = DateTime.Now;
            ApplyResponseUri(new Uri(url), vfile);
            m_userAgent = "Mozilla/5.0 (compatible; Waffle/0.4.65)";
            m_elapsed = TimeSpan.Zero;
        }

        /// <summary>
        /// このインスタンスが表す非同期処理を再度開始します。
        /// </summary>
        public void Restart() {
            Reset();
            Start();
        }

        /// <summary>
        /// タスクの内容を実行します。
        /// </summary>
        protected override bool OnWork(object state) {
            if (m_startTime == DateTime.MinValue) {
                m_startTime = DateTime.Now;
            }

            Download(m_url);
            if (m_resumedTime != DateTime.MinValue) {
                m_elapsed = m_elapsed + (DateTime.Now - m_resumedTime);
                m_resumedTime = DateTime.MinValue;
            }

            return base.OnWork(state);
        }

        /// <summary>
        /// タスクを中止します。
        /// </summary>
        protected override void OnCanceling(EventArgs e) {
            if (m_request != null) {
                m_request.Abort();
            }

            if (m_response != null) {
                m_response.Close();
            }

            base.OnCanceling(e);
        }

        /// <summary>
        /// このインスタンスの非同期操作を開始します。
        /// </summary>
        public void Start() {
            if (State == AsyncTaskRunState.Completed) {
                Reset();
            }

            base.Start();
        }

        /// <summary>
        /// ダウンロードを中止します。
        /// </summary>
        public void Failed() {
            DoComplete(false);
        }

        /// <summary>
        /// 例外を指定して有効なエラーであると通知します。
        /// </summary>
        /// <param name="e"></param>
        public void Failed(Exception e) {
            base.DoComplete(false, e);
        }

        protected virtual void OnGotFile() {
        }

        /// <summary>
        /// ダウンロードを開始します。
        /// </summary>
        private void Download(string url) {
            bool exists;
            exists = m_mode == DownloadFileExistBehavior.ExistSkip && File.Exists(m_localPath);
            if (exists) {
                OnGotFile();
            }

            if (!string.IsNullOrEmpty(url)) {
                // ファイルのダウンロードのリクエストを作成する
                WebRequest request = WebRequest.Create(url);
                if (request as HttpWebRequest != null) {
                    // HTTPで使う場合
                    HttpWebResponse response;
                    response = GetHttpResponse(request as HttpWebRequest);
                    if (response != null) {
                        m_response = response;
                        try {
                            m_resumedTime = DateTime.Now;
                            Uri responseUri;
                            responseUri = m_response.ResponseUri;
                            string fileName;
                            if (responseUri != null) {
                                // リダイレクトしていたら
                                if (!string.IsNullOrEmpty(responseUri.ToString())) {
                                    if (string.Compare(responseUri.ToString(), url, true) != 0) {
                                        fileName = string.Empty;
                                        fileName = ApplyResponseUri(responseUri, fileName);
                                    }
                                }
                            }

                            string path;
                            path = BuildLocalPath();
                            if (m_mode == DownloadFileExistBehavior.TimeSizeMatchSkip || m_mode == DownloadFileExistBehavior.ExistSkip) {
                                if (!string.IsNullOrEmpty(path) && File.Exists(path)) {
                                    FileInfo info;
                                    info = new FileInfo(path);
                                    DateTime lastWrite;
                                    lastWrite = info.LastWriteTime;
                                    if (lastWrite > response.LastModified) {
                                        if (response.ContentLength == info.Length) {
                                            return;
                                        }
                                    }
                                }
                            }

                            if (EnsureDirectory(path)) {
                                bool append = (response.StatusCode == HttpStatusCode.PartialContent);
                                // ダウンロードに失敗した場合はWEbExceptionがスローされ、
                                // リダイレクトの場合はここには来ない
                                SaveResponse(response, path, append);
                            }
                        } finally {
                            response.Close();
                            m_response = null;
                        }
                    } else {
                        if (!File.Exists(m_localPath)) {
                            if (m_downloadedSize < m_fileSize || m_fileSize <= 0) {
                                Failed();
                            }
                        }
                    }

                } else {
                    WebResponse response;
                    response = GetResponse(request);
                    try {
                        string path = BuildLocalPath();
                        if (EnsureDirectory(path)) {
                            SaveResponse(response, path, false);
                        }
                    } finally {
                        m_response = null;
                        if (response != null) {
                            response.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// リダイレクトしていたらリダイレクト先を設定し、コンテンツディスポジションからファイル名を拾います。
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="fileName"></param>
        private string ApplyResponseUri(Uri uri, string fileName) {
            fileName = fileName.Trim('_');
            // ファイル名がみつからなかったら、URLに含まれていないか調べる。
            if (string.IsNullOrEmpty(fileName)) {
                if (!string.IsNullOrEmpty(uri.ToString())) {
                    if (uri.Segments.Length > 0) {
                        fileName = Uri.UnescapeDataString(uri.Segments[uri.Segments.Length - 1]);
                    } else {
                        fileName = uri.GetComponents(UriComponents.Path, UriFormat.Unescaped);
                    }
                }
            }

            m_fileName = fileName;
            if (!string.IsNullOrEmpty(m_fileName)) {
                m_extension = Path.GetExtension(m_fileName).TrimStart(new char[]{'.'});
                DestFileName = Path.Combine(m_folder, m_fileName);
            }

            return fileName;
        }

        protected HttpWebResponse GetRedirectedResponse(string location) {
            WebRequest request;
            request = WebRequest.Create(location);
            return GetHttpResponse(request as HttpWebRequest);
        }

        /// <summary>
        /// HTTPリクエストを作成する
        /// </summary>
        /// <param name="request">リクエスト</param>
        /// <returns>リクエストのレスポンス</returns>
        protected HttpWebResponse GetHttpResponse(HttpWebRequest request) {
            HttpWebResponse response;
            response = null;
            // ファイルのサイズが同じだった場合
            if (m_downloadedSize == m_fileSize) {
                if (m_fileSize > 0) {
                    // 処理を抜ける
                    return response;
                }
            }

            // ファイルのサイズが中途半端な場合
            if (m_downloadedSize > m_fileSize) {
                // ファイルのサイズをなかったことにする
                m_downloadedSize = 0;
            }

            try {
                request.Timeout = 10000;
                request.Method = "GET";
                request.KeepAlive = false;
                // ユーザエージェントの設定
                if (!string.IsNullOrEmpty(m_userAgent)) {
                    request.UserAgent = m_userAgent;
                }

                // リファラの設定
                if (!string.IsNullOrEmpty(m_referer)) {
                    request.Referer = Uri.EscapeUriString(m_referer);
                } else {
                    request.Referer = request.RequestUri.GetLeftPart(UriPartial.Path);
                }

                // クッキーの設定
                if (!string.IsNullOrEmpty(m_cookie)) {
                    request.Headers.Add(HttpRequestHeader.Cookie, m_cookie);
                }

                // ファイルのサイズがあったら
                if (m_downloadedSize > 0 && m_fileSize > 0) {
                    if (m_fileSize > int.MaxValue) {
                        m_downloadedSize = 0;
                    } else {
                        request.AddRange((int)m_downloadedSize, (int)(m_fileSize));
                    }
                }

                m_request = request;
                // リクエストを返す
                response = (GetResponse(request) as HttpWebResponse);
                if (IsSucceeded) {
                    if (response.ContentType != null) {
                        if (response.ContentType.Contains("text/html")) {
                            Failed();
                            response.Close();
                            return null;
                        }
                    }
                }

                ReadContentDisposition(response);
                m_request = null;
                long length;
                length = response.ContentLength;
                if (length > 0) {
                    if (m_downloadedSize == 0 || m_fileSize == 0) {
                        // サイズを更新する
                        TotalLength = length;
                    }
                }

                switch (response.StatusCode) {
                    case HttpStatusCode.OK:
                        // 200 OK
                        m_downloadedSize = 0;
                        // ちゃんと動作する
                        break;
                    case HttpStatusCode.PartialContent:
                        break;
                    case HttpStatusCode.Found:
                        // HTTPリダイレクト
                        string location;
                        location = response.GetResponseHeader("Location");
                        response.Close();
                        return GetRedirectedResponse(location);
                    default:
                        // non 200 OK
                        // これは駄目だ
                        ErrorText = response.StatusDescription;
                        Failed();
                        response.Close();
                        response = null;
                        break;
                }
            } catch (WebException ex) {
                m_request = null;
                response = ex.Response as HttpWebResponse;
                if (response != null) {
                    // サーバーとの通信で問題が発生したら失敗扱いにする
                    ErrorText = ex.Message;
                    switch (response.StatusCode) {
                        case HttpStatusCode.Forbidden:
                        case HttpStatusCode.NotFound:
                        case HttpStatusCode.Gone:
                        case HttpStatusCode.ServiceUnavailable:
                            // 403 そのほかエラー
                            m_downloadedSize = 0;
                            m_url = string.Empty;
                            Failed(ex);
                            break;
                        default:
                            // Unknown Error
                            Failed(ex);
                            break;
                    }
                    response.Close();
                }

                response = null;
            } catch (Exception ex) {
                m_request = null;
                Tracer.TraceError("Waffle-HTTP手順でダウンロードを行うのに失敗しました", ex);
                Failed(ex);
            } finally {
                m_request = null;
            }

            return response;
        }

        protected virtual WebResponse GetResponse(WebRequest request) {
            WebResponse response;
            response = request.GetResponse();
            return response;
        }

        /// <summary>
        /// レスポンスから受け取ったデータを書き込んで保存する
        /// </summary>
        /// <param name="response">レスポンス情報</param>
        /// <param name="output">書き込む先</param>
        /// <param name="append">ファイルを追記するかどうか</param>
        private void WriteResponse(WebResponse response, Stream output, bool append) {
            using (Stream input = response.GetResponseStream()) {
                long total;
                total = response.ContentLength;
                // もしも追記ではなく、途中からだったら、
                // キャンセル等が出来ないのでここで判定する
                if (!append && m_fileSize > 0) {
                    TotalLength = total;
                } else {
                    total = m_fileSize;
                }

                // 無理やり値を入れる。
                if (total == 0) {
                    total = 20971520;
                }

                long written;
                written = m_downloadedSize;
                long lastWritten;
                lastWritten = written;
                int lastTick;
                lastTick = Environment.TickCount;
                byte[] buffer = new byte[4096];
                int read;
                do {
                    try {
                        read = input.Read(buffer, 0, 4096);
                    } catch (IOException ex) {
                        // 異常切断が起きたら（タイムアウト期間が長いだけの場合もある・・・）
                        read = 0;
                        Failed();
                        if (!IsCancelled) {
                            Tracer.TraceError("[Waffle][Progress]エラーによる中断", ex);
                        }
                    }

                    if (read > 0) {
                        // 書き込む
                        output.Write(buffer, 0, read);
                        // 経過時間と、進捗状態を確認
                        written += read;
                        m_downloadedSize = written;
                        int tick;
                        tick = Environment.TickCount;
                        int percent;
                        percent = (int)(written * 100 / (total));
                        if (total <= 0 && percent >= 50) {
                            total = total * 2;
                        }

                        if (percent == 100 || tick - lastTick >= m_progressInterval) {
                            // ダウンロードスピードを算出
                            if (tick - lastTick > 0) {
                                m_speed = (int)(((written - lastWritten) * 1000) / (tick - lastTick));
                                lastWritten = written;
                            }

                            // 更新通知を送る
                            CancelableProgressChangedEventArgs args;
                            args = new CancelableProgressChangedEventArgs(percent, this);
                            do {
                                // 発生させる
                                OnProgress(args);
                                // キャンセル要求が出ていたら、キャンセルを行う
                                if (args.Cancel) {
                                    Cancel();
                                    break;
                                }

                                if (IsCancelled) {
                                    break;
                                }

                                // 一時停止
                                if (args.Pause) {
                                    Sleep(3);
                                }
                            } while (args.Pause);
                                     // このままリトライする

                            lastTick = tick;
                        }
                    }

                    if (IsCancelled) {
                        break;
                    }

                } while (read > 0);
                if (IsSucceeded) {
                    if (m_fileSize <= 0) {
                        //ファイルの長さを判定
                        TotalLength = m_downloadedSize;
                        OnProgress(new CancelableProgressChangedEventArgs(100, this));
                    }
                }
            }
        }

        /// <summary>
        ///ダウンロードを行う
        /// </summary>
        /// <param name="response">通信の為のレスポンス</param>
        /// <param name="path">ダウンロードを行うファイル名</param>
        /// <param name="append">ファイルを追記するかどうか</param>
        private void SaveResponse(WebResponse response, string path, bool append) {
            try {
                long length;
                length = response.ContentLength;
                if (!append) {
                    // もしも追記ではなく、途中からだったら、
                    // キャンセル等が出来ないのでここで判定する
                    if (length > 0) {
                        TotalLength = length;
                    }
                }

                // ファイルの長さを確認
                if (m_fileSize > 0) {
                    // つまり、ファイルの長さが指定されているということ

                    if (!HasFreeSpace()) {
                        Failed();
                        return;
                    }
                }

                FileMode mode;
                if (append) {
                    // 追記
                    mode = FileMode.OpenOrCreate;
                } else {
                    // 新規作成
                    mode = FileMode.Create;
                }

                DateTime lastModified;
                lastModified = DateTime.Now;
                HttpWebResponse httpResponse;
                httpResponse = response as HttpWebResponse;
                if (httpResponse != null) {
                    lastModified = httpResponse.LastModified;
                }

                using (FileStream stream = new FileStream(m_tempPath, mode)) {
                    if (append) {
                        if (stream.Length < m_downloadedSize) {
                            stream.Position = stream.Length;
                            m_downloadedSize = stream.Position;
                        }

                        stream.Position = m_downloadedSize;
                    }

                    WriteResponse(response, stream, append);
                }

                File.SetCreationTime(m_tempPath, lastModified);
                File.SetLastWriteTime(m_tempPath, lastModified);
                if (IsAlive) {
                    // 自動で正規化できる可能性がある余地があるので対策
                    if (!File.Exists(path) || FileSystemHelper.DeleteFile(path)) {
                        File.Move(m_tempPath, path);
                    }
                }
            } catch (Exception ex) {
                if (!IsCancelled) {
                    if (m_downloadedSize != m_fileSize) {
                        Failed();
                    }

                    if (ex is DirectoryNotFoundException) {
                        HasFreeSpace();
                    }

                    Tracer.TraceError("[Waffle][Progress]エラーによる中断", ex);
                }
            }
        }

        /// <summary>
        /// 指定されたファイルをターゲットファイルで上書きしてもいいかどうかを調べます。
        /// </summary>
        /// <returns>
        /// 上書きであればTrue
        /// </returns>
        private bool CanOverwrite() {
            FileSystemHelper.DeleteFile(m_tempPath);
            return FileSystemHelper.DeleteFile(m_localPath);
        }

        /// <summary>
        /// ディレクトリーに最大容量が足りるかどうかを調べます
        /// </summary>
        /// <returns>足りる場合</returns>
        private bool HasFreeSpace() {
            try {
                DriveInfo drive;
                drive = new DriveInfo(Path.GetPathRoot(m_localPath));
                if (m_fileSize > 0) {
                    if (drive.AvailableFreeSpace < m_fileSize) {
                        return false;
                    }
                }
            } catch (Exception) {
                return false;
            }

            return true;
        }

        private bool EnsureDirectory(string path) {
            FileInfo file;
            file = new FileInfo(path);
            bool exists;
            exists = file.Directory.Exists;
            if (!exists) {
                // 無ければドライブもあるかどうか調べる。
                if (file.Directory.Root.Exists && !file.Directory.Equals(file.Directory.Root)) {
                    // 無ければ作る。
                    file.Directory.Create();
                    exists = true;
                } else {
                    // そもそも与えられたURLそのものがおかしい、もしくは、
                    // ドライブが起動していないのでコピーを行わない
                    // エラーにする
                    Trace.WriteLine("[Waffle][Copy]ドライブが検出されない状態でコピーが要求されました。");
                    Trace.WriteLine("[Waffle][Copy]URL:" + m_url);
                    Trace.WriteLine("[Waffle][Copy]ローカルパス:" + file.Directory.FullName);
                    Error = new DriveNotFoundException();
                    Failed();
                    // イベントの発生
                    Failed(Error);
                }
            }

            return exists;
        }

        private string BuildLocalPath() {
            // ファイル名に禁則文字が残っていたら取り除く
            string name;
            name = m_fileName;
            char[] invalidChars;
            invalidChars = Path.GetInvalidFileNameChars();
            int length;
            length = Math.Min(250, name.Length);
            StringBuilder builder;
            builder = new StringBuilder(length);
            int i;
            for (i = 0; i < length; i++) {
                char c;
                c = name[i];
                if (Array.IndexOf(invalidChars, c) >= 0) {
                    builder.Append(' ');
                } else {
                    builder.Append(c);
                }
            }

            name = builder.ToString();
            string extension;
            extension = m_extension;
            if (!string.IsNullOrEmpty(extension)) {
                extension = "." + extension;
            } else {
                extension = Path.GetExtension(name);
            }

            if (name.EndsWith(extension, StringComparison.CurrentCultureIgnoreCase)) {
                // 拡張子も一応除く
                name = Path.GetFileNameWithoutExtension(name);
            }

            string folder;
            folder = m_folder;
            string path;
            path = Path.Combine(folder, (name + extension));
            if (path.Length > 255) {
                // パスが長すぎるため、ファイル名を短くして回避
                int maxLength;
                maxLength = 255 - extension.Length - 1 - folder.Length;
                name = name.Substring(0, maxLength);
                path = Path.Combine(folder, Path.ChangeExtension(name, extension));
            }

            if (m_mode == DownloadFileExistBehavior.Rename) {
                // 上書きされないように重複するファイル名を避ける
                int number;
                number = 1;
                if (m_downloadedSize == 0) {
                    while (File.Exists(path)) {
                        path = Path.Combine(folder, string.Format("{0}({1}){2}", name, number, extension));
                        number = number + 1;
                    }
                }
            }

            DestFileName = path;
            return m_localPath;
        }

        private void ReadContentDisposition(HttpWebResponse response) {
            string header;
            header = response.GetResponseHeader(ContentDispositionHeader);
            if (!string.IsNullOrEmpty(header)) {
                // ファイル名が含まれているとき
                Trace.WriteLine("Waffle-ファイル名確認(UTF8):" + BitConverter.ToString(Encoding.Unicode.GetBytes(header), 0));
                bool hasWideChar;
                hasWideChar = false;
                byte[] bytes;
                bytes = new byte[header.Length];
                int i;
                for (i = 0; i < header.Length; i++) {
                    char c;
                    c = header[i];
                    if (c < 256) {
                        bytes[i] = (byte)(header[i]);
                    } else {
                        hasWideChar = true;
                    }
                }

                string value;
                if (hasWideChar) {
                    value = header;
                } else {
                    Encoding encoding;
                    encoding = Encoding.UTF8;
                    string charset;
                    charset = string.Empty;
                    if (string.IsNullOrEmpty(charset)) {
                        if (!string.IsNullOrEmpty(response.CharacterSet)) {
                            charset = response.CharacterSet;
                        }
                    }

                    if (!string.IsNullOrEmpty(charset)) {
                        try {
                            encoding = Encoding.GetEncoding(charset);
                        } catch (Exception) {
                        }
                    }

                    string decoded;
                    decoded = encoding.GetString(bytes);
                    Encoding alternative;
                    // 比較用のエンコード
                    alternative = Encoding.Default;
                    if (encoding.Equals(Encoding.Default)) {
                        alternative = Encoding.UTF8;
                    }

                    string alternativeDecoded;
                    alternativeDecoded = alternative.GetString(bytes);
                    if (alternativeDecoded.Equals(header)) {
                        try {
                            Encoding western;
                            // 西欧のコードページでも解釈してみる
                            western = Encoding.GetEncoding(1252);
                            if (!alternative.Equals(western)) {
                                string westernDecoded;
                                westernDecoded = western.GetString(bytes);
                                if (westernDecoded.IndexOf('?') < 0) {
                                    alternativeDecoded = westernDecoded;
                                }
                            }
                        } catch {
                        }
                    }

                    Trace.WriteLine("Waffle-'" + encoding.WebName + "'でファイル名を解釈:" + decoded);
                    Trace.WriteLine("Waffle-'" + alternative.WebName + "'でファイル名を解釈:" + alternativeDecoded);
                    if ((decoded.IndexOf('\uFFFD') >= 0 || decoded.IndexOf('?') >= 0) && alternativeDecoded.IndexOf('?') < 0) {
                        value = alternativeDecoded;
                    } else {
                        value = decoded;
                    }
                }

                string[] parts;
                parts = value.Split(new char[]{';'});
                string part;
                int index;
                for (index = 0; index < parts.Length; index++) {
                    part = parts[index];
                    if (part.Trim().StartsWith("filename", StringComparison.InvariantCultureIgnoreCase)) {
                        string rest;
                        rest = part.Trim().Substring("filename".Length + 1);
                        string name;
                        name = rest.Trim(new char[]{'"'}).Trim();
                        if (!string.IsNullOrEmpty(name)) {
                            string extension;
                            extension = Path.GetExtension(name).TrimStart(new char[]{'.'});
                            if (!string.IsNullOrEmpty(extension)) {
                                m_extension = extension;
                            }

                            m_fileName = name;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 保存先のディレクトリーを取得します。
        /// </summary>
        /// <value>
        /// 保存先のディレクトリー
        /// </value>
        public string Folder {
            get {
                return m_folder;
            }
        }

        /// <summary>
        /// 仮ファイル名(すでにダウンロードが終わってる場合はそのファイルの名前)を取得します
        /// </summary>
        /// <returns>ローカルファイル名</returns>
        public string VirtualFile {
            get {
                return m_virtualFile;
            }
        }

        /// <summary>
        /// 取得先のURLを取得します。
        /// </summary>
        /// <value>
        /// 取得先のURL
        /// </value>
        public string SourceUrl {
            get {
                return m_url;
            }
        }

        /// <summary>
        /// 保存先のローカルパスを取得または設定します。
        /// </summary>
        /// <value>
        /// 保存先のローカルパス
        /// </value>
        public string DestFileName {
            get {
                return m_localPath;
            }
            set {
                m_localPath = value;
                m_tempPath = m_localPath + TempExtension;
            }
        }

        /// <summary>
        /// ダウンロードファイルサイズを取得します。
        /// </summary>
        public long TotalLength {
            get {
                return m_fileSize;
            }
            private set {
                if (value != m_fileSize) {
                    m_fileSize = value;
                }
            }
        }

        /// <summary>
        /// ダウンロード済みファイルサイズを取得します。
        /// </summary>
        public long DownloadedLength {
            get {
                return m_downloadedSize;
            }
        }

        /// <summary>
        /// 通信速度をバイト/秒で取得します。
        /// </summary>
        public double Speed {
            get {
                return m_speed;
            }
        }

        /// <summary>
        /// ダウンロード開始時刻を取得します。
        /// </summary>
        public DateTime StartTime {
            get {
                return m_startTime;
            }
        }

        /// <summary>
        /// ダウンロード経過時間を取得します。
        /// </summary>
        public TimeSpan ElapsedTime {
            get {
                return m_elapsed;
            }
        }

        /// <summary>
        /// ダウンロード完了までの残り時間を取得します。
        /// </summary>
        public TimeSpan RemainingTime {
            get {
                // 少しでも進んだら計算
                if (m_downloadedSize > 0) {
                    if (m_fileSize > 0) {
                        TimeSpan elapsed;
                        elapsed = m_elapsed;
                        if (m_resumedTime != DateTime.MinValue) {
                            elapsed = elapsed + (DateTime.Now.Subtract(m_resumedTime));
                        }

                        {
                            double seconds;
                            // 経過時間と、残りのサイズから逆算する。
                            seconds = elapsed.TotalSeconds;
                            try {
                                return TimeSpan.FromSeconds((m_fileSize - m_downloadedSize) / (m_downloadedSize / seconds));
                            } catch (OverflowException) {
                                return TimeSpan.Zero;
                            }
                        }
                    }
                }

                return TimeSpan.Zero;
            }
        }

        /// <summary>
        /// このプロセスがローカルファイルに一時保存しているか
        /// </summary>
        /// <returns>ローカルファイルに一時保存をしている場合、その他、なにもしていない場合False</returns>
        public bool UsesTemporaryFile {
            get {
                if (m_mode == DownloadFileExistBehavior.ExistSkip || m_mode == DownloadFileExistBehavior.TimeSizeMatchSkip) {
                    return false;
                }

                return true;
            }
        }
    }

    /// <summary>
    /// Waffleを用いたダウンロードをまとめます。
    /// </summary>
    public static class DownloadHelper {
        /// <summary>
        /// ダウンロードタスクを作成します。
        /// </summary>
        /// <param name="folder">ダウンロードを行う先のフォルダー</param>
        /// <param name="url">URL</param>
        /// <param name="mode">ファイルが重複したときの処理</param>
        /// <param name="sender">このタスクを行う場所</param>
        /// <remarks></remarks>
        public static IDownloadFileTask AddDownload(string folder, string url, DownloadFileExistBehavior mode, object sender) {
            IDownloadFileTask task;
            task = DownloadServices.Instance.Tasks.Add(folder, DownloadHelper.GetFileName(url), url, string.Empty, mode, sender);
            return task;
        }

        /// <summary>
        /// URLからファイルの名前を作ります
        /// </summary>
        /// <param name="url">URL</param>
        /// <returns>ダウンロード後のファイルの名前</returns>
        public static string GetFileName(string url) {
            if (!string.IsNullOrEmpty(url)) {
                try {
                    string fileName;
                    Uri uri = new Uri(url);
                    if (uri.Segments.Length > 0) {
                        fileName = Uri.UnescapeDataString(uri.Segments[uri.Segments.Length - 1]);
                    } else {
                        fileName = uri.GetComponents(UriComponents.Path, UriFormat.Unescaped);
                    }

                    string extension;
                    extension = Path.GetExtension(fileName).TrimStart(new char[]{'.'});
                    string name;
                    name = Path.GetFileNameWithoutExtension(fileName);
                    return string.Format("waffle_{0}_{1}_{2}", name, ((uint)(url.GetHashCode())).ToString(), extension);
                } catch (Exception) {
                }
            }

            return string.Empty;
        }

        public static string GetFilePath(string url, string folder) {
            return Path.Combine(folder, DownloadHelper.GetFileName(url));
        }
    }

    /// <summary>
    /// ダウンロードタスクを操作するための機能を提供し、設定するクラスです。
    /// </summary>
    public class DownloadServices : IDownloadServices {
        public static readonly DownloadServices Instance = new DownloadServices();

        private DownloadFileTaskCollection m_queue; 

        private IParallelAsyncTaskScheduler m_runner; 

        /// <summary>
        /// <see cref="DownloadServices"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DownloadServices() {
            m_runner = new ParallelAsyncTaskScheduler(5);
            m_queue = new DownloadFileTaskCollection(this);
        }

        public void OnTaskAdded(IDownloadFileTask task) {
            m_runner.Add(task);
            // イベントの発生
            OnTaskAdded(this, new DownloadFileTaskEventArgs(task));
        }

        public void OnTaskRemoved(IDownloadFileTask task) {
            m_runner.Remove(task);
            // イベントの発生
            OnTaskRemoved(this, new DownloadFileTaskEventArgs(task));
        }

        protected void OnTaskAdded(object sender, IDownloadFileTaskEventArgs e) {
            DownloadFileTaskEventHandler handler;
            handler = m_added;
            if (handler != null) {
                handler(sender, e);
            }
        }

        protected virtual void OnTaskRemoved(object sender, IDownloadFileTaskEventArgs e) {
            DownloadFileTaskEventHandler handler;
            handler = m_removed;
            if (handler != null) {
                handler(sender, e);
            }
        }

        private DownloadFileTaskEventHandler m_added; 

        /// <summary>
        /// タスクが追加されたときに発生します。
        /// </summary>
        public event DownloadFileTaskEventHandler TaskAdded {
            add {
                DownloadFileTaskEventHandler current;
                current = m_added;
                DownloadFileTaskEventHandler previous;
                do {
                    previous = current;
                    current = Interlocked.CompareExchange(ref m_added, (DownloadFileTaskEventHandler)Delegate.Combine(previous, value), current);
                } while (current != previous);
            }
            remove {
                DownloadFileTaskEventHandler current;
                current = m_added;
                DownloadFileTaskEventHandler previous;
                do {
                    previous = current;
                    current = Interlocked.CompareExchange(ref m_added, (DownloadFileTaskEventHandler)Delegate.Remove(previous, value), current);
                } while (current != previous);
            }
        }

        private DownloadFileTaskEventHandler m_removed; 

        /// <summary>
        /// タスクが削除されたときに発生します。
        /// </summary>
        public event DownloadFileTaskEventHandler TaskRemoved {
            add {
                DownloadFileTaskEventHandler current;
                current = m_removed;
                DownloadFileTaskEventHandler previous;
                do {
                    previous = current;
                    current = Interlocked.CompareExchange(ref m_removed, (DownloadFileTaskEventHandler)Delegate.Combine(previous, value), current);
                } while (current != previous);
            }
            remove {
                DownloadFileTaskEventHandler current;
                current = m_removed;
                DownloadFileTaskEventHandler previous;
                do {
                    previous = current;
                    current = Interlocked.CompareExchange(ref m_removed, (DownloadFileTaskEventHandler)Delegate.Remove(previous, value), current);
                } while (current != previous);
            }
        }

        public int MaxParallelTaskCount {
            get {
                return m_runner.MaxParallelTaskCount;
            }
            set {
                m_runner.MaxParallelTaskCount = value;
            }
        }

        /// <summary>
        /// タスクキューの列を取得します。
        /// </summary>
        public IDownloadFileTaskCollection Tasks {
            get {
                return m_queue;
            }
        }

        /// <summary>
        /// タスクを同時に実行するキューを取得します。
        /// </summary>
        public IParallelAsyncTaskScheduler Runner {
            get {
                return m_runner;
            }
        }
    }

    /// <summary>
    /// <see cref="DownloadFileTask"/>クラスを保持するリストを表します。
    /// </summary>
    internal class DownloadFileTaskCollection : NotifyingList<DownloadFileTask, IDownloadFileTask>, IDownloadFileTaskCollection {
        private DownloadServices m_owner; 

        private const string TaskKey = "Task"; 

        public DownloadFileTaskCollection(DownloadServices owner) {
            m_owner = owner;
        }

        [IndexerName("AB")]
        public IDownloadFileTask this[int index] {
            get {
                return items[index];
            }
        }

        void IDownloadFileTaskCollection.Remove(IDownloadFileTask task) {
            object syncRoot;
            syncRoot = SyncRoot;
            Monitor.Enter(syncRoot);
            try {
                Remove(task);
            } finally {
                Monitor.Exit(syncRoot);
            }
        }

        private void OnTaskCompleted(object sender, SyncCompletedEventArgs e) {
            object syncRoot;
            syncRoot = SyncRoot;
            Monitor.Enter(syncRoot);
            try {
                // 終了したものだけ消す
                RemoveItem(e.Task as DownloadFileTask);
            } finally {
                Monitor.Exit(syncRoot);
            }
        }

        public override void OnAdding(DownloadFileTask item) {
            base.OnAdding(item);
            item.Completed += OnTaskCompleted;
            // イベントを発生
            m_owner.OnTaskAdded(item);
        }

        public override void OnRemoving(DownloadFileTask item) {
            base.OnRemoving(item);
            // イベントを発生
            m_owner.OnTaskRemoved(item);
        }

        public override void OnAdded(DownloadFileTask item) {
            base.OnAdded(item);
        }

        public override void OnRemoved(DownloadFileTask item) {
            base.OnRemoved(item);
        }

        /// <summary>
        /// 再利用できるタスクがあったらそれを返し、なかったら作って返す。
        /// </summary>
        /// <param name="folder">保存先のフォルダーのパス</param>
        /// <param name="vfile">仮ファイル名</param>
        /// <param name="url">URL</param>
        /// <param name="referer">参照先</param>
        /// <param name="mode">保存モード</param>
        /// <param name="sender">イベント送信先</param>
        public IDownloadFileTask Add(string folder, string vfile, string url, string referer, DownloadFileExistBehavior mode, object sender) {
            object syncRoot;
            syncRoot = SyncRoot;
            Monitor.Enter(syncRoot);
            try {
                DownloadFileTask task;
                task = Find(folder, vfile, url);
                if (task == null) {
                    task = new DownloadFileTask(folder, vfile, url, referer, mode, sender);
                    AddItem(task);
                } else if (task.State == AsyncTaskRunState.Completed) {
                    task.Restart();
                }

                return task;
            } finally {
                Monitor.Exit(syncRoot);
            }
        }

        /// <summary>
        /// パラメータを見て再利用できるタスクを検索
        /// </summary>
        public DownloadFileTask Find(string folder, string vfile, string url) {
            object syncRoot;
            syncRoot = SyncRoot;
            Monitor.Enter(syncRoot);
            try {
                foreach (object item in this) {
                    DownloadFileTask task = item as DownloadFileTask;
                    if (task != null) {
                        if (string.Equals(task.Folder, folder)) {
                            if (string.Equals(task.VirtualFile, vfile)) {
                                if (string.Equals(task.SourceUrl, url)) {
                                    return task;
                                }
                            }
                        }
                    }
                }
            } finally {
                Monitor.Exit(syncRoot);
            }
            return null;
        }

        /// <summary>
        /// すべてのダウンロードタスクを止める。
        /// </summary>
        public void CancelAll() {
            object syncRoot;
            syncRoot = SyncRoot;
            Monitor.Enter(syncRoot);
            try {
                foreach (object item in this) {
                    DownloadFileTask task = item as DownloadFileTask;
                    task.Cancel();
                }
            } finally {
                Monitor.Exit(syncRoot);
            }
        }

        void IDownloadFileTaskCollection.Clear() {
            Clear();
        }
    }

    internal class NotifyingList<T0, T1> : IEnumerable<T1>, ICollection, IList<T1>, IEnumerable, ICollection<T1> where T0 : T1 {
        /// <summary>
        /// リストオブジェクトです。
        /// </summary>
        protected List<T1> items;

        public NotifyingList(IEnumerable<T1> items) {
            this.items = new List<T1>(items);
        }

        public NotifyingList() {
            items = new List<T1>();
        }

        public int IndexOf(T1 item) {
            return items.IndexOf(item);
        }

        public void Insert(int index, T1 item) {
            items.Insert(index, item);
        }

        T1 IList<T1>.this[int index] {
            get {
                return items[index];
            }
            set {
                items[index] = value;
            }
        }

        public bool Contains(T1 item) {
            return items.Contains(item);
        }

        public void Clear() {
            int i;
            for (i = items.Count - 1; i >= 0; i--) {
                RemoveAt(i);
            }
        }

        public void Sort(IComparer<T1> comparer) {
            items.Sort(comparer);
        }

        public void Sort(Comparison<T1> comparison) {
            items.Sort(comparison);
        }

        public void AddItem(T0 item) {
            OnAdding(item);
            items.Add(item);
            OnAdded(item);
        }

        public void Add(T1 item) {
            AddItem((T0)item);
        }

        public bool RemoveItem(T0 item) {
            OnRemoving(item);
            bool removed;
            removed = items.Remove(item);
            OnRemoved(item);
            return removed;
        }

        public bool Remove(T1 item) {
            return RemoveItem((T0)item);
        }

        public void RemoveAt(int index) {
            T0 item;
            item = (T0)(items[index]);
            OnRemoving(item);
            items.RemoveAt(index);
            OnRemoved(item);
        }

        public virtual void OnAdding(T0 item) {
        }

        public virtual void OnRemoving(T0 item) {
        }

        public virtual void OnAdded(T0 item) {
        }

        public virtual void OnRemoved(T0 item) {
        }

        public void CopyTo(Array array, int index) {
            ((ICollection)items).CopyTo(array, index);
        }

        public void CopyTo(T1[] array, int index) {
            items.CopyTo(array, index);
        }

        public int Count {
            get {
                return items.Count;
            }
        }

        public bool IsSynchronized {
            get {
                return ((ICollection)items).IsSynchronized;
            }
        }

        public bool IsReadOnly {
            get {
                return ((IList)items).IsReadOnly;
            }
        }

        public object SyncRoot {
            get {
                return ((ICollection)items).SyncRoot;
            }
        }

        public IEnumerator GetEnumerator() {
            return items.GetEnumerator();
        }

        IEnumerator<T1> IEnumerable<T1>.GetEnumerator() {
            return items.GetEnumerator();
        }
    }

    /// <summary>
    /// ファイルの移動またはコピーを行うタスクを表します。
    /// </summary>
    public class ResultTask : AsyncTask {
        private object m_state; 

        private SyncItemCompletedHandler m_itemCompleted; 

        public ResultTask(bool moveFile, object tag) {
            m_state = moveFile;
            IsSucceeded = moveFile;
            userState = tag;
        }

        public ResultTask(bool moveFile, SyncCompletedHandler result, object tag) : base(result, tag) {
            IsSucceeded = moveFile;
            userState = tag;
        }

        public ResultTask(bool moveFile, SyncItemCompletedHandler result, object tag) {
            m_itemCompleted = result;
            IsSucceeded = moveFile;
            userState = tag;
        }

        /// <summary>
        /// キャンセルできる<see cref="ResultTask"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="moveFile">
        /// ファイルを移動する場合は
        /// <see langword="True"/>、
        /// ファイルをコピーする場合は
        /// <see langword="False"/>。
        /// </param>
        /// <param name="dest">移動先を指定します。</param>
        /// <param name="result">処理が終わったときにイベントが発生する場所を指定します</param>
        /// <param name="tag">送信者側のオブジェクトです。</param>
        /// <remarks>ファイルを複数指定する場合は、|(パイプ）で区切ってください・・・</remarks>
        public ResultTask(bool moveFile, string dest, SyncCompletedHandler result, object tag) : base(result, tag) {
            m_state = moveFile;
            IsSucceeded = moveFile;
            errorText = dest;
        }

        public ResultTask(AsyncTaskStatus source, object state, string dest, SyncCompletedHandler result, object tag) : base(result, tag) {
            status = source;
            m_state = state;
            errorText = dest;
        }

        protected override void OnCompleted(SyncCompletedEventArgs e) {
            SyncItemCompletedHandler handler;
            handler = m_itemCompleted;
            if (handler != null) {
                handler(this, new SyncItemCompletedEventArgs(e, default(SyncItemAction)));
            }

            base.OnCompleted(e);
        }

        public override object Result {
            get {
                return m_state;
            }
        }
    }
}

// A stand-in for mp3.sogou.com: its search and song pages from a small catalogue, reached as an HTTP proxy.
using System.Net;
using System.Web;
using System.Text;
using System.Threading;

namespace SougouMp3Search.Stubs
{
    public class SogouStub
    {
        const int PageSize = 2;
        static readonly Encoding Gb2312 = CodePagesEncodingProvider.Instance.GetEncoding("GB2312");

        // name, singer, format, size (a page leaves out an empty singer or size), then the download links
        static readonly string[][] Songs =
        {
            new[] { "晴天", "周杰伦", "mp3", "5.2M", "http://down.example.com/1.mp3", "http://mirror.example.com/1.mp3" },
            new[] { "七里香", "周杰伦", "wma", "4.8M", "http://down.example.com/2.wma" },
            new[] { "夜曲", "周杰伦", "mp3", "4.1M", "http://down.example.com/3.mp3" },
            new[] { "红豆", "王菲", "mp3", "3.9M", "http://down.example.com/4.mp3", "http://mirror.example.com/4.mp3" },
            new[] { "无名曲", "", "mp3", "", "http://down.example.com/5.mp3" }
        };

        public static void Main(string[] args)
        {
            Start(args.Length > 0 ? int.Parse(args[0]) : 8080);
            Thread.Sleep(Timeout.Infinite);
        }

        public static void Start(int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://+:" + port + "/");
            listener.Start();
            new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        static void Serve(HttpListenerContext context)
        {
            var query = HttpUtility.ParseQueryString(context.Request.Url.Query, Gb2312);
            string html = null;
            if (context.Request.Url.AbsolutePath == "/music.so")
                html = Search(query["query"] ?? "", int.Parse(query["page"] ?? "1"));
            else if (context.Request.Url.AbsolutePath == "/down.so" && int.TryParse(query["gid"], out int gid) && gid >= 1 && gid <= Songs.Length)
                html = Song(Songs[gid - 1]);

            byte[] body = Gb2312.GetBytes(html ?? "");
            context.Response.StatusCode = html == null ? 404 : 200;
            context.Response.ContentType = "text/html; charset=gb2312";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        static string Search(string word, int page)
        {
            string html = "";
            int hits = 0;
            for (int i = 0; i < Songs.Length; i++)
            {
                if (word == "" || !(Songs[i][0].Contains(word) || Songs[i][1].Contains(word)))
                    continue;
                hits++;
                if (hits > (page - 1) * PageSize && hits <= page * PageSize)
                    html += "<a onclick=\"window.open('down.so?gid=" + (i + 1) + "','','')\">" + Songs[i][0] + "</a>\n";
            }
            return html;
        }

        static string Song(string[] song)
        {
            string html = "<td>歌名：<a>" + song[0] + "</a></td>" + (song[1] == "" ? "" : "<td>歌手：<a>" + song[1] + "</a></td>") + "<td>格式：" + song[2] + "</td>" + (song[3] == "" ? "" : "<td>大小：" + song[3] + "</td>") + "\n";
            for (int i = 4; i < song.Length; i++)
                html += "<a href=\"" + song[i] + "\">下载</a>\n";
            return html;
        }
    }
}

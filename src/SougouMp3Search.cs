using System;
using System.Net;
using System.Web;
using System.Text;
using System.Collections;

namespace SougouMp3Search
{
    /// <summary>
    /// Every text field stays an empty string when its label is not found on the page.
    /// </summary>
    public class Mp3Struck
    {
        public string Name = "";
        public string Author = "";
        public string Type = "";
        public string Size = "";
        public string PageURI = "";

        public ArrayList DownloadURI = new ArrayList();
    }

	public class Mp3Search
	{
        readonly WebClient wc = new WebClient();
		const string _URL = "http://mp3.sogou.com/music.so?as=false&w=02009900&_asf=mp3.sogou.com&_ast=1220904551";
		const string Dwordstr = "&query=";
		const string Dpage = "&page=";

		public Mp3Search()
		{
			// GB2312 is not built into .NET Core and later, so without this provider GetEncoding
			// throws.
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
			wc.Encoding = Encoding.GetEncoding("GB2312");
		}

        public string[] GetPageURIsByDword(string dWord, int page)
        {
            string msg = wc.DownloadString(_URL + Dwordstr + UrlEncode(dWord) + Dpage + page);
            int sIndex = 0, eIndex = 0, i = 0;

            // The first pass only counts matches so the array can be sized; the second pass
            // repeats the same search to fill it, so the two counts agree.
            while (sIndex != -1)
            {
                sIndex = msg.IndexOf("down.so?gid", eIndex);
                if (sIndex == -1)
                    break;
                // Searching resumes from eIndex, so each match starts after the previous
                // terminator.
                eIndex = msg.IndexOf("',''", sIndex);
                if (eIndex == -1)
                    break;
                i++;
            }
            sIndex = 0; eIndex = 0;
            string[] results = new string[i];
            i = 0;

            while (sIndex != -1)
            {
                sIndex = msg.IndexOf("down.so?gid", eIndex);
                if (sIndex == -1)
                    break;
                eIndex = msg.IndexOf("',''", sIndex);
                if (eIndex == -1)
                    break;
                // The text from "down.so?gid" up to, but not including, the "',''" marker.
                string s = msg.Substring(sIndex, eIndex-sIndex);
                results[i] = s;
                i++;
            }
            return results;
        }

        public Mp3Struck[] GetListByDword(string dWord,int page)
        {
            string msg = wc.DownloadString(_URL + Dwordstr + UrlEncode(dWord) + Dpage + page);
            int sIndex=0, eIndex=0, i=0;

            while (sIndex != -1)
            {
                sIndex = msg.IndexOf("down.so?gid", eIndex);
                if (sIndex == -1)
                    break;
                eIndex = msg.IndexOf("',''", sIndex);
                if (eIndex == -1)
                    break;
                i++;
            }
            sIndex = 0; eIndex = 0;
            Mp3Struck[] results  = new Mp3Struck[i];
            i = 0;

            while (sIndex != -1)
            {
                sIndex = msg.IndexOf("down.so?gid", eIndex);
                if (sIndex == -1)
                    break;
                eIndex = msg.IndexOf("',''", sIndex);
                if (eIndex == -1)
                    break;
                string s = msg.Substring(sIndex, eIndex-sIndex);
                // GetDownURI downloads a further page for every match, so one list call makes one
                // request per result plus one.
                results[i] = GetDownURI(s);
                results[i].PageURI = s;
                i++;
            }
            return results;
        }

        public Mp3Struck GetDownURI(string downURI)
        {
            Mp3Struck results = new Mp3Struck();
            results.PageURI = downURI;

            string msg = wc.DownloadString("http://mp3.sogou.com/"+downURI);

            int sIndex = 0, eIndex = 0;

            // Each label is searched from the end of the previous field, so fields are only found
            // in this page order.
            sIndex = msg.IndexOf("歌名：<a", eIndex);
            if (sIndex != -1)
            {
                sIndex = msg.IndexOf(">", sIndex);
                eIndex = msg.IndexOf("</a", sIndex);
                // Takes the text between the '>' closing the anchor tag and the following "</a".
                results.Name = msg.Substring(sIndex + 1, eIndex - sIndex - 1);
            }

            sIndex = msg.IndexOf("歌手：<a", eIndex);
            if (sIndex != -1)
            {
                sIndex = msg.IndexOf(">", sIndex);
                eIndex = msg.IndexOf("</a", sIndex);
                results.Author  = msg.Substring(sIndex + 1, eIndex - sIndex - 1);
            }

            sIndex = msg.IndexOf("格式：", eIndex);
            if (sIndex != -1)
            {
                eIndex = msg.IndexOf("</td>", sIndex);
                // Adding 3 skips the three-character label, so the value runs from just after it
                // up to "</td>".
                results.Type = msg.Substring(sIndex + 3, eIndex - sIndex - 3);
            }

            sIndex = msg.IndexOf("大小：", eIndex);
            if (sIndex != -1)
            {
                eIndex = msg.IndexOf("</td>", sIndex);
                results.Size = msg.Substring(sIndex + 3, eIndex - sIndex - 3);
            }

            while (true)
            {
                sIndex = msg.IndexOf("http://", eIndex);
                if (sIndex == -1)
                    break;
                eIndex = msg.IndexOf("\">", sIndex);
                if (eIndex == -1)
                    break;
                string s = msg.Substring(sIndex, eIndex - sIndex);
                results.DownloadURI.Add(s);
            }
            return results;
        }

        static string UrlEncode(string url)
        {
            // Chinese characters become two %XX bytes each in GB2312, matching the encoding the
            // site's pages use.
            return HttpUtility.UrlEncode(url, Encoding.GetEncoding("GB2312"));
        }
    }
}

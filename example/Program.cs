/*
 * Searches for the keyword in the first argument, on the page given by the second argument or page
 * 1, then prints each song's name, singer, format, size and download links.
 */
using System;
using SougouMp3Search;

class Program
{
    static void Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("usage: example KEYWORD [PAGE]");
            return;
        }
        foreach (Mp3Struck mp3 in new Mp3Search().GetListByDword(args[0], args.Length > 1 ? int.Parse(args[1]) : 1))
        {
            Console.WriteLine(mp3.Name + " - " + mp3.Author + ", " + mp3.Type + ", " + mp3.Size);
            foreach (string uri in mp3.DownloadURI)
                Console.WriteLine("    " + uri);
        }
    }
}

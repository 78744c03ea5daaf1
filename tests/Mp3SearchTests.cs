/*
 * Tests Mp3Search against the song-page stub. The static constructor starts the stub on port 18080
 * and sets it as the default WebRequest proxy, so each test checks results drawn from the stub's
 * fixed five-song catalogue.
 */
using System.Net;
using SougouMp3Search;
using SougouMp3Search.Stubs;
using Xunit;

public class Mp3SearchTests
{
    static Mp3SearchTests()
    {
        SogouStub.Start(18080);
        WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:18080");
    }

    [Fact]
    public void PageURIsComePageByPage()
    {
        Mp3Search search = new Mp3Search();
        // The stub gives two hits per page, so the three 周杰伦 songs (catalogue entries 1 to 3)
        // split into gid 1 and 2 on page 1 and gid 3 on page 2.
        Assert.Equal(new[] { "down.so?gid=1", "down.so?gid=2" }, search.GetPageURIsByDword("周杰伦", 1));
        Assert.Equal(new[] { "down.so?gid=3" }, search.GetPageURIsByDword("周杰伦", 2));
    }

    [Fact]
    public void ListReadsEachSongPage()
    {
        Mp3Struck[] songs = new Mp3Search().GetListByDword("周杰伦", 2);
        Assert.Single(songs);
        Assert.Equal("夜曲 周杰伦 mp3 4.1M down.so?gid=3", songs[0].Name + " " + songs[0].Author + " " + songs[0].Type + " " + songs[0].Size + " " + songs[0].PageURI);
        Assert.Equal(new[] { "http://down.example.com/3.mp3" }, songs[0].DownloadURI.ToArray());

        songs = new Mp3Search().GetListByDword("无名", 1);
        // The stub's page leaves out this song's empty singer and size, so both fields are
        // expected to be empty, which gives a double space and a trailing space.
        Assert.Equal("无名曲  mp3 ", songs[0].Name + " " + songs[0].Author + " " + songs[0].Type + " " + songs[0].Size);
        Assert.Equal(new[] { "http://down.example.com/5.mp3" }, songs[0].DownloadURI.ToArray());
    }

    [Fact]
    public void DownURIReadsOneSongPage()
    {
        Mp3Struck song = new Mp3Search().GetDownURI("down.so?gid=4");
        Assert.Equal("红豆 王菲 mp3 3.9M", song.Name + " " + song.Author + " " + song.Type + " " + song.Size);
        Assert.Equal(new[] { "http://down.example.com/4.mp3", "http://mirror.example.com/4.mp3" }, song.DownloadURI.ToArray());
    }

    [Fact]
    public void NoHitsGiveEmptyArrays()
    {
        Assert.Empty(new Mp3Search().GetPageURIsByDword("没有这首歌", 1));
        Assert.Empty(new Mp3Search().GetListByDword("没有这首歌", 1));
    }
}

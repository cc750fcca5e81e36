/*
 * Tests the shared helpers: the CSV and dictionary readers, epoch time conversions, MD5 hex, the
 * image loader's disk cache, and bundles served over HTTP or read from streaming assets. The
 * network tests use a small HttpListener server on loopback that counts its requests. Until steps
 * the engine between short sleeps, so downloads on other threads can finish and call back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

public class LibraryTests : GameTest
{
    [Fact]
    public void CsvQuotingAndNumberParsing()
    {
        // Quoted fields keep their commas and turn doubled quotes into one, the blank line gives
        // no row, the two characters backslash and n become a newline, and numeric text comes back
        // as int or float, so 1e3 reads as 1000f.
        var rows = Utils.readCSV(new TextAsset("id,name,note,f\n1,\"a, b\",\"say \"\"hi\"\"\",3.5\n\n2,x\\ny,\"\"\"q\"\" -7\",1e3\n"));
        Assert.Equal(2, rows.Count);
        Assert.Equal(1, rows[0]["id"]);
        Assert.Equal("a, b", rows[0]["name"]);
        Assert.Equal("say \"hi\"", rows[0]["note"]);
        Assert.Equal(3.5f, rows[0]["f"]);
        Assert.Equal("x\ny", rows[1]["name"]);
        Assert.Equal("\"q\" -7", rows[1]["note"]);
        Assert.Equal(1000f, rows[1]["f"]);

        var dict = Utils.readCSV_Dict(new TextAsset("k,v\nA,\"-2\"\nB,c\\d\n"));
        // A quoted "-2" still parses as the int -2, while a backslash before any letter other than
        // n is dropped, so c\d reads as cd.
        Assert.Equal(-2, dict[0]["v"]);
        Assert.Equal("cd", dict[1]["v"]);
        Assert.Equal(3, Utils.readCommonDataCSV("Stage").Count);
        // An unknown table yields null rather than an empty list.
        Assert.Null(Utils.readCommonDataCSV("NoSuchTable"));
        // Rows ending in \r\n parse like rows ending in \n, so the second row is 3, 4.
        Assert.Equal(new List<int> { 3, 4 }, Utils.readMatrix(new TextAsset("1,2\r\n3,4\n"))[1]);
        var d = Utils.readDictionary(new TextAsset("a,1\nb,2.5\nc,x\n"));
        // Each value comes back as int, float or string, whichever its text parses as.
        Assert.Equal(new object[] { 1, 2.5f, "x" }, new[] { d["a"], d["b"], d["c"] });
    }

    [Fact]
    public void EpochConversions()
    {
        var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Assert.Equal(epoch.AddSeconds(86400.5), Utils.utcSecondsToDate(86400.5).ToUniversalTime());
        Assert.Equal(epoch.AddMilliseconds(1500), Utils.timestampToDate(1500).ToUniversalTime());
        // localSecondsToDate counts from midnight of 1970-01-01 in local time, so 86400 gives the
        // next midnight; dateToTotalSeconds reverses it and keeps the half second.
        Assert.Equal(new DateTime(1970, 1, 2), Utils.localSecondsToDate(86400));
        Assert.Equal(12345.5, Utils.dateToTotalSeconds(Utils.localSecondsToDate(12345.5)));
        // Given UTC now, dateToTotalSeconds agrees with Unix time to within two seconds.
        Assert.InRange(Utils.dateToTotalSeconds(DateTime.UtcNow) - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), -2, 2);
    }

    [Fact]
    public void Md5IsUppercaseHexOfAscii()
    {
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Utils.md5Encrypt("abc"));
        Assert.Equal("D41D8CD98F00B204E9800998ECF8427E", Utils.md5Encrypt(""));
        // ASCII encoding turns a character outside ASCII into '?', so both strings hash alike.
        Assert.Equal(Utils.md5Encrypt("?"), Utils.md5Encrypt("中"));
    }

    [Fact]
    public void ImageDownloadsOnceThenLoadsFromCache()
    {
        var img = new Texture2D(4, 3);
        img.SetPixel(1, 1, Color.red);
        using var server = new Server(new Dictionary<string, byte[]> { ["/a.png"] = img.EncodeToPNG(), ["/b.png"] = img.EncodeToPNG() });
        var loader = ImageLoader.sharedLoader();
        bool failed = false;
        WWW Load(string file, bool isJpg)
        {
            WWW got = null;
            loader.startLoading(server.root + file, w => got = w, () => failed = true, isJpg);
            Until(() => got != null || failed);
            Assert.False(failed);
            Assert.Equal(4, got.texture.width);
            Assert.Equal(3, got.texture.height);
            return got;
        }
        Load("a.png", false);
        // The second load of a.png comes from the disk cache: the server count stays at 1 and the
        // result's URL is a file: address.
        var cached = Load("a.png", false);
        Assert.Equal(1, server.hits);
        Assert.StartsWith("file:", cached.url);
        Assert.Equal(Color.red, cached.texture.GetPixel(1, 1));
        Load("b.png", true);
        Assert.Equal(2, server.hits);
        // Named by the address's MD5, so a file that an earlier start left is found again.
        string Cached(string file) => CommonInfo.imageCachePath() + Convert.ToHexString(MD5.HashData(Encoding.ASCII.GetBytes(server.root + file)));
        // The cached files keep the downloaded format: a PNG file begins with 0x89, while b.png,
        // loaded with isJpg, was stored as JPEG, which begins with 0xFF.
        Assert.Equal(0x89, File.ReadAllBytes(Cached("a.png"))[0]);
        Assert.Equal(0xFF, File.ReadAllBytes(Cached("b.png"))[0]);
        // A file written under the hash of an address that was never requested is used without a
        // request, so hits stay at 2 and no cache file is added.
        File.WriteAllBytes(Cached("earlier.png"), img.EncodeToPNG());
        int files = Directory.GetFiles(CommonInfo.imageCachePath()).Length;
        Load("earlier.png", false);
        Assert.Equal(2, server.hits);
        Assert.Equal(files, Directory.GetFiles(CommonInfo.imageCachePath()).Length);

        // The server answers 404, so only the failure callback runs and nothing is written to the
        // cache.
        loader.startLoading(server.root + "missing.png", w => { }, () => failed = true, false);
        Until(() => failed);
        Assert.False(File.Exists(Cached("missing.png")));
    }

    [Fact]
    public void BundleHoldsItsTextAssets()
    {
        var zip = new MemoryStream();
        using (var z = new ZipArchive(zip, ZipArchiveMode.Create, true))
        using (var w = new StreamWriter(z.CreateEntry("CommonData/Stage.csv").Open()))
            w.Write("stageId\n11000\n");
        using var server = new Server(new Dictionary<string, byte[]> { ["/common"] = zip.ToArray() });
        var bl = BundleLoader.current;
        // The zip is served as the commonData bundle; loadBundle runs as a coroutine and adds it
        // to bundles when it is done, which Until waits for.
        bl.StartCoroutine(bl.loadBundle(kBundleType.commonData, 1, server.root + "common"));
        Until(() => bl.bundles.ContainsKey(kBundleType.commonData));
        var csv = bl.bundles[kBundleType.commonData].LoadAsset<TextAsset>("Stage.csv");
        Assert.Equal(11000, Utils.readCSV(csv)[0]["stageId"]);

        Directory.CreateDirectory(Application.streamingAssetsPath);
        string path = BundleLoader.GetBundlePathForLoadFromFile("librarytests");
        File.WriteAllBytes(path, zip.ToArray());
        // A bundle read from streaming assets finds the same entry by its name alone, without the
        // folder or the extension.
        try { Assert.Equal("stageId\n11000\n", BundleLoader.LoadBundleFromStreamingAssets("librarytests").LoadAsset<TextAsset>("Stage").text); }
        finally { File.Delete(path); }
    }

    // Runs frames until cond holds (downloads finish on other threads).
    static void Until(Func<bool> cond)
    {
        // At most 500 rounds of one engine step and a 5 ms sleep, about 2.5 s plus frame time,
        // before the final assert fails.
        for (int i = 0; i < 500 && !cond(); i++) { Engine.Step(); Thread.Sleep(5); }
        Assert.True(cond());
    }

    // Serves fixed files on a free loopback port; anything else is 404.
    sealed class Server : IDisposable
    {
        readonly HttpListener http = new HttpListener();
        public readonly string root;
        public int hits;

        public Server(Dictionary<string, byte[]> files)
        {
            // Listening on port 0 lets the OS pick a free port; the probe is stopped so
            // HttpListener can take that port for its prefix.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            http.Prefixes.Add(root);
            http.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        var ctx = http.GetContext();
                        // Every request counts, 404s included, so hits tracks network loads rather
                        // than successful ones.
                        Interlocked.Increment(ref hits);
                        if (files.TryGetValue(ctx.Request.Url.AbsolutePath, out var data)) ctx.Response.OutputStream.Write(data);
                        else ctx.Response.StatusCode = 404;
                        ctx.Response.Close();
                    }
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { http.Close(); }
    }
}

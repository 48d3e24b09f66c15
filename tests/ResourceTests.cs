/*
 * Tests the engine's resource layer in two groups. ResourceTests needs no engine: it builds zip
 * and cabinet archives in a temporary directory and checks URI handling, entry loading,
 * ResourceCache reuse and eviction, and type lookup by file ending. ResourceEngineTests runs on
 * the shared engine to load textures through TextureLoadingProcess and to read XmlGameSettings
 * from a zip entry. Archives are addressed by a prefix, a colon and a path, as MakeArchive returns
 * them. Each class makes its directory in the constructor and deletes it recursively in Dispose,
 * which xUnit calls after each test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ClosedCAVE;
using ClosedCAVE.Configuration;
using ClosedCAVE.Exceptions;
using ClosedCAVE.Graphic;
using ClosedCAVE.Graphic.Textures;
using ClosedCAVE.Resources;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Resource archives opened by URI as the engine opens resources/textures.ira, the resource
    /// cache and the resource types.
    /// </summary>
    public class ResourceTests : IDisposable
    {
        /// <summary>
        /// A random name under the temp path gives each test instance its own directory, so
        /// archives of different tests never share a path.
        /// </summary>
        private readonly string mDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ResourceTests()
        {
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        /// <summary>
        /// Makes a zip archive (DotNetZip) or a cabinet (gcab -c) in pDir and returns its URI.
        /// </summary>
        internal static string MakeArchive(string pDir, string pPrefix, Dictionary<string, byte[]> pEntries)
        {
            // The archive file is named after its prefix.
            string path = Path.Combine(pDir, "archive." + pPrefix);
            // Any prefix other than the zip one is built as a cabinet.
            if (pPrefix == ResourceFileFactory.PREFIX_ZIP)
            {
                using (var zip = new Ionic.Zip.ZipFile())
                {
                    foreach (var entry in pEntries)
                        zip.AddEntry(entry.Key, entry.Value);
                    zip.Save(path);
                }
            }
            else
            {
                // gcab gets the entry names relative to the "files" folder, its working directory,
                // so the cabinet holds bare names; a nonzero exit code fails the test.
                string files = Path.Combine(pDir, "files");
                Directory.CreateDirectory(files);
                foreach (var entry in pEntries)
                    File.WriteAllBytes(Path.Combine(files, entry.Key), entry.Value);
                var info = new ProcessStartInfo("gcab", "-c " + path + " " + string.Join(" ", pEntries.Keys));
                info.WorkingDirectory = files;
                info.UseShellExecute = false;
                using (Process gcab = Process.Start(info))
                {
                    gcab.WaitForExit();
                    Assert.Equal(0, gcab.ExitCode);
                }
            }
            // For prefix p and path /tmp/x/archive.p this gives "p:/tmp/x/archive.p".
            return pPrefix + ":" + path;
        }

        /// <summary>
        /// Byte i is i * pSeed cut to a byte. With seed 7, byte 37 is 259 mod 256 = 3, so entries
        /// of equal length but different seeds differ in content.
        /// </summary>
        private static byte[] Bytes(int pCount, int pSeed)
        {
            return Enumerable.Range(0, pCount).Select(i => (byte)(i * pSeed)).ToArray();
        }

        /// <summary>
        /// Copies the stream to its end into memory so the whole content can be compared as an
        /// array.
        /// </summary>
        private static byte[] ReadAll(Stream pStream)
        {
            var copy = new MemoryStream();
            pStream.CopyTo(copy);
            return copy.ToArray();
        }

        [Theory]
        [InlineData(ResourceFileFactory.PREFIX_ZIP)]
        [InlineData(ResourceFileFactory.PREFIX_CAB)]
        public void AnArchiveOpenedByUriLoadsItsEntriesByteForByte(string pPrefix)
        {
            var entries = new Dictionary<string, byte[]>
            {
                { "logo.png", Bytes(300, 7) },
                { "amen.txt", Encoding.UTF8.GetBytes("Amen") },
            };
            // Open comes before any LoadResource; the using disposes the archive after the checks.
            using (IResourceFile file = ResourceFileFactory.CreateFromUri(MakeArchive(mDir, pPrefix, entries)))
            {
                file.Open();
                foreach (var entry in entries)
                {
                    IResource resource = file.LoadResource(entry.Key);
                    Assert.Equal(entry.Key, resource.ID);
                    Assert.Equal(entry.Value.Length, resource.Size);
                    Assert.Equal(entry.Value, ReadAll(resource.Data));
                    // Only the first Size bytes of Buffer are compared, which allows a buffer
                    // larger than the entry.
                    Assert.Equal(entry.Value, resource.Buffer.Take(resource.Size));
                }
                // The type comes from the ".png" ending of the entry name.
                Assert.Same(ResourceType.IMAGE_PNG, file.LoadResource("logo.png").Type);
                Assert.ThrowsAny<GameException>(() => file.LoadResource("missing.png"));
            }
        }

        [Fact]
        public void AnUnknownOrMissingUriPrefixIsRefused()
        {
            // An unknown prefix fails with a GameException, while a string with no scheme at all
            // already fails URI parsing.
            Assert.ThrowsAny<GameException>(() => ResourceFileFactory.CreateFromUri("tarresource:textures.tar"));
            Assert.Throws<UriFormatException>(() => ResourceFileFactory.CreateFromUri("textures.ira"));
        }

        [Fact]
        public void TheCacheReusesRecentResourcesAndEvictsTheLeastRecentBeyondItsLimit()
        {
            var entries = new Dictionary<string, byte[]>
            {
                { "a.bin", Bytes(100, 3) },
                { "b.bin", Bytes(100, 5) },
                { "c.bin", Bytes(100, 7) },
                { "big.bin", Bytes(300, 11) },
            };
            // The first argument acts as a byte limit in the trace below: two 100-byte entries fit
            // in 250, a third makes 300 and forces an eviction, and a 300-byte entry alone exceeds
            // it.
            var cache = new ResourceCache(250, 4);
            cache.Init(ResourceFileFactory.CreateFromUri(MakeArchive(mDir, ResourceFileFactory.PREFIX_ZIP, entries)));

            IResource a = cache.GetResource("a.bin");
            Assert.Equal(entries["a.bin"], ReadAll(a.Data));
            IResource b = cache.GetResource("b.bin");
            Assert.Same(a, cache.GetResource("a.bin"));     // a is now the most recent
            cache.GetResource("c.bin");                     // 300 bytes: b, the least recent, goes
            Assert.Same(a, cache.GetResource("a.bin"));
            // b comes back as a new object, loaded from the archive again after its eviction.
            Assert.NotSame(b, cache.GetResource("b.bin"));
            // larger than the whole limit: returned, never kept
            Assert.NotSame(cache.GetResource("big.bin"), cache.GetResource("big.bin"));
        }

        [Fact]
        public void TheFileEndingTellsTheResourceType()
        {
            // Matching ignores case (".PNG") and accepts ".jpeg" for JPG; an unlisted ending or no
            // ending gives UNKNOWN.
            Assert.Same(ResourceType.IMAGE_PNG, ResourceType.FromFilename("textures/logo.PNG"));
            Assert.Same(ResourceType.IMAGE_JPG, ResourceType.FromFilename("photo.jpeg"));
            Assert.Same(ResourceType.UNKNOWN, ResourceType.FromFilename("data.bin"));
            Assert.Same(ResourceType.UNKNOWN, ResourceType.FromFilename("README"));
        }
    }

    /// <summary>
    /// Textures and XML settings, on the engine's thread after the game's start.
    /// </summary>
    [Collection("Engine")]
    public class ResourceEngineTests : IDisposable
    {
        private readonly EngineThread mEngine;
        private readonly string mDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public ResourceEngineTests(EngineThread pEngine)
        {
            // StartGame runs before anything else so GameEngine.Texture exists when the tests use
            // it on the engine thread.
            mEngine = pEngine;
            mEngine.StartGame();
            Directory.CreateDirectory(mDir);
        }

        public void Dispose()
        {
            Directory.Delete(mDir, true);
        }

        [Fact]
        public void TexturesAreLoadedOnceReusedAndUnloaded()
        {
            var loaded = new List<TextureData>();
            var process = new TextureLoadingProcess(1000000, 2);
            mEngine.Run(() =>
            {
                // The listener collects every TEXTURE_LOADED payload; the list is read only after
                // a Step, once the engine has handed the events out.
                GameEngine.Instance.RegisterEventListener(GraphicEvents.TEXTURE_LOADED, (pType, pData) => loaded.Add((TextureData)pData));
                process.Init(GameEngine.Texture);
                // The same name is queued twice; both events carry the same TextureData, which
                // shows the texture is loaded once and reused.
                process.LoadTexture("logo.png");
                process.LoadTexture("logo.png");
                process.OnUpdate(20, 20);
            });
            mEngine.Step(20);   // the engine's loop hands out the queued events
            Assert.Equal(2, loaded.Count);
            Assert.Same(loaded[0], loaded[1]);
            Assert.Equal(32, loaded[0].WidthPx);
            // With the loads done, a further update leaves the process Dead.
            mEngine.Run(() => process.OnUpdate(20, 40));
            Assert.True(process.Dead);

            // The id is copied to a plain int for the lambdas; GL.IsTexture shows the GL name
            // exists before UnloadTexture and is gone after it.
            int id = loaded[0].GLTextureID;
            Assert.True(mEngine.Run(() => GL.IsTexture(id)));
            mEngine.Run(() => GameEngine.Texture.UnloadTexture(id));
            Assert.False(mEngine.Run(() => GL.IsTexture(id)));
            // GetTexture after unloading hands back a new TextureData, so the unloaded one is no
            // longer kept.
            Assert.NotSame(loaded[0], mEngine.Run(() => GameEngine.Texture.GetTexture("logo.png")));
        }

        /// <summary>
        /// Builds a one-entry zip holding pXml, lets the caller preset values, runs Init on the
        /// engine thread and disposes the settings, whose values stay readable. pBeforeReading runs
        /// before Init, so a preset survives only where the XML gives no usable value.
        /// </summary>
        private XmlGameSettings ReadSettings(string pXml, Action<XmlGameSettings> pBeforeReading = null)
        {
            var entries = new Dictionary<string, byte[]> { { "settings.xml", Encoding.UTF8.GetBytes(pXml) } };
            IResourceFile file = ResourceFileFactory.CreateFromUri(ResourceTests.MakeArchive(mDir, ResourceFileFactory.PREFIX_ZIP, entries));
            var settings = new XmlGameSettings(file, "settings.xml");
            if (pBeforeReading != null)
                pBeforeReading(settings);
            mEngine.Run(() => settings.Init());
            settings.Dispose();
            return settings;
        }

        [Fact]
        public void SettingsAreReadFromAnXmlEntryWithDefaultsForMissingValues()
        {
            XmlGameSettings settings = ReadSettings(
                "<Settings><Window><WindowState>Maximized</WindowState><WindowWidth>640</WindowWidth></Window>" +
                "<TargetFramerate>30</TargetFramerate></Settings>");
            // Values inside a nested Window element are read; WindowHeight and GraphicsWidth,
            // absent from the XML, keep their defaults of 768 and 2560.
            Assert.Equal(WindowState.Maximized, settings.WindowState);
            Assert.Equal(640, settings.WindowWidth);
            Assert.Equal(30, settings.TargetFramerate);
            Assert.Equal(768, settings.WindowHeight);
            Assert.Equal(2560, settings.GraphicsWidth);
        }

        [Fact]
        public void BadSettingValuesKeepTheDefaultsAndMalformedXmlEndsReading()
        {
            // A default other than Normal, to tell a kept value from the 0 of an unset enum.
            XmlGameSettings settings = ReadSettings(
                "<Settings><WindowState>Huge</WindowState><WindowWidth>wide</WindowWidth>" +
                "<WindowHeight>99999999999</WindowHeight><TargetFramerate>30</TargetFramerate>" +
                "<EventProcessingMillis>5</Settings>",
                pSettings => pSettings.WindowState = WindowState.Fullscreen);
            // "Huge", "wide" and the out-of-range height cannot be parsed, so the preset and the
            // defaults stay. TargetFramerate comes before the unclosed element and is still read
            // as 30. EventProcessingMillis keeps its default of 12 because reading stops at the
            // malformed XML.
            Assert.Equal(WindowState.Fullscreen, settings.WindowState);
            Assert.Equal(1024, settings.WindowWidth);
            Assert.Equal(768, settings.WindowHeight);
            Assert.Equal(30, settings.TargetFramerate);
            Assert.Equal(12, settings.EventProcessingMillis);
        }
    }
}

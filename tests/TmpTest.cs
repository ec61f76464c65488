using Xunit;
namespace PRINODOR.Tests { public class TmpTest { [Fact] public void Works() { Assert.True(System.IO.File.Exists(TestAudio.MakeWav(System.IO.Path.Combine(TestAudio.NewTempDir(),"a.wav"),8000,(0.1,440,0.5)))); Assert.Contains("PRINODOR", PRINODOR.cFileTools.DatabasePath); } } }

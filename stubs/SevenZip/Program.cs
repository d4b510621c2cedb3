// Stand-in for 7-Zip's 7z.exe, which Shell.Unzip runs from the updater's ext\7z folder as
//   7z.exe x "<archive>" -y -aoa -o"<folder>"
// It does only that command: every entry of the .7z or .zip archive is written, with its
// sub-folders, into the folder, over what is there (-aoa; -y needs nothing). The unpacking is
// SharpCompress's. Exit code 0 when every entry is written, 2 (7-Zip's fatal error) when the
// archive can't be read or written out, 7 (7-Zip's command-line error) for any other command.
using System;
using System.IO;
using System.Linq;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace WPFLauncher.Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 2 || args[0] != "x")
            {
                Console.Error.WriteLine("usage: 7z x <archive> -y -aoa -o<folder>");
                return 7;
            }
            string output = args.Where(a => a.StartsWith("-o")).Select(a => a.Substring(2)).LastOrDefault() ?? ".";
            // A folder that ends in a backslash before the closing quote comes in with the quote.
            output = output.Trim('"');
            try
            {
                Directory.CreateDirectory(output);
                using (IArchive archive = ArchiveFactory.Open(args[1]))
                {
                    foreach (IArchiveEntry entry in archive.Entries)
                    {
                        if (entry.IsDirectory)
                            Directory.CreateDirectory(Path.Combine(output, entry.Key));
                        else
                            entry.WriteToDirectory(output, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }
        }
    }
}

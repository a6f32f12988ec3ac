/*
 * Checks IniAccess reading and writing against a temporary file that the constructor fills with a
 * comment line and two sections, and Dispose deletes. xUnit builds a new instance for each test,
 * so every test starts from the same content.
 */
using System;
using System.IO;
using Xunit;

namespace IniAccess
{
    public class IniAccessTests : IDisposable
    {
        private readonly String csFile = Path.GetTempFileName();

        public IniAccessTests()
        {
            File.WriteAllText(csFile, "; comment\n[Db]\nHost = localhost \nPort=5432\n\n[App]\nName=Demo\n");
        }

        public void Dispose()
        {
            File.Delete(csFile);
        }

        [Fact]
        public void GetsSectionNamesInFileOrder()
        {
            Assert.Equal(new[] { "Db", "App" }, IniAccess.fGetSectionNames(csFile));
        }

        [Fact]
        public void GetsEntryNamesOfOneSection()
        {
            // The section is asked for as "db" yet matches "Db", so section lookup ignores case.
            Assert.Equal(new[] { "Host", "Port" }, IniAccess.fGetEntryNames(csFile, "db"));
        }

        [Fact]
        public void GetsValueOrEmptyWhenMissing()
        {
            // The stored line is "Host = localhost ", so the entry name matches ignoring case and
            // the spaces around the value are trimmed.
            Assert.Equal("localhost", IniAccess.fGetEntryValue(csFile, "Db", "host"));
            // A missing entry yields an empty string, not null.
            Assert.Equal("", IniAccess.fGetEntryValue(csFile, "Db", "User"));
        }

        [Fact]
        public void WritesReplacesAndRemovesEntries()
        {
            IniAccess.fWritePrivateProfileString(csFile, "Db", "Port", "5433");
            IniAccess.fWritePrivateProfileString(csFile, "Db", "User", "admin");
            // Writing an empty value removes the entry, as the expected text below shows.
            IniAccess.fWritePrivateProfileString(csFile, "Db", "Host", "");
            IniAccess.fWritePrivateProfileString(csFile, "Web", "Url", "x");
            // Existing entries change in place, a new entry goes after the section's last entry,
            // and a new section is appended at the end of the file.
            Assert.Equal("; comment\n[Db]\nPort=5433\nUser=admin\n\n[App]\nName=Demo\n[Web]\nUrl=x\n", File.ReadAllText(csFile));
        }

        [Fact]
        public void DoublesBuffersForLongValuesAndNames()
        {
            // Writes then start from a missing file, which gets created.
            File.Delete(csFile);
            String csValue = new String('v', 300);
            // A hundred sections, a hundred entries in Section0 and 300-character values make the
            // returned lists and values long.
            for (int i = 0; i < 100; i++)
            {
                IniAccess.fWritePrivateProfileString(csFile, "Section" + i, "Entry" + i, csValue);
                IniAccess.fWritePrivateProfileString(csFile, "Section0", "Entry" + i, csValue);
            }
            Assert.Equal(100, IniAccess.fGetSectionNames(csFile).Length);
            Assert.Equal(100, IniAccess.fGetEntryNames(csFile, "Section0").Length);
            Assert.Equal(csValue, IniAccess.fGetEntryValue(csFile, "Section99", "Entry99"));
        }
    }
}

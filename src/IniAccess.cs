/*
 * Reads and writes Windows INI files through the kernel32 profile-string functions. The section
 * and key listings ask the API for a null-separated list in a byte buffer. They double the buffer
 * until the returned length shows nothing was cut off, then decode and split it. Value reads use
 * the same growth loop with a StringBuilder. Writes pass straight through, except that an empty
 * value is sent as null.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace IniAccess
{
    public class IniAccess
    {
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder Result, int Size, string FileName);

        /// <summary>
        /// The key is typed as int so that passing 0 marshals a null pointer, which makes the API
        /// list every key name in the section.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string Section, int Key, string Default, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);

        /// <summary>
        /// The section is typed as int so that passing 0 sends a null section, which makes the API
        /// list all section names in the file.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(int Section, string Key, string Default, [MarshalAs(UnmanagedType.LPArray)] byte[] Result, int Size, string FileName);

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern int WritePrivateProfileString(string Section, string Key, string Value, string FileName);

        public static String[] fGetSectionNames(String _csFilePath)
        {
            int nBufferSize = 500;

            while (true)
            {
                byte[] abResult = new byte[nBufferSize];

                int nReturnCode =
                    IniAccess.GetPrivateProfileString(
                        0,
                        "",
                        "",
                        abResult,
                        nBufferSize,
                        _csFilePath
                        );

                // A cut-off list returns the buffer size minus two, so reaching that value means
                // the call is retried with twice the room: 500, then 1000, then 2000.
                if (nReturnCode >= (nBufferSize - 2))
                {
                    nBufferSize *= 2;
                }
                else
                {
                    // The count includes the separator after the last name, and dropping it avoids
                    // a trailing empty element: "a\0b\0" (4) becomes "a\0b" and splits to
                    // ["a","b"]. When there are no sections, the result is a single empty string.
                    return
                        System.Text.Encoding.ASCII.GetString(
                            abResult,
                            0,
                            (nReturnCode - (nReturnCode > 0 ? 1 : 0))
                            ).Split('\0');
                }
            }
        }

        public static String[] fGetEntryNames(String _csFilePath, String section)
        {
            int nBufferSize = 500;

            while (true)
            {
                byte[] abResult = new byte[nBufferSize];

                int nReturnCode =
                    IniAccess.GetPrivateProfileString(
                        section,
                        0,
                        "",
                        abResult,
                        nBufferSize,
                        _csFilePath
                        );

                // Same truncation test as the section listing, here for the key names of one
                // section.
                if (nReturnCode >= (nBufferSize - 2))
                {
                    nBufferSize *= 2;
                }
                else
                {
                    return
                        System.Text.Encoding.ASCII.GetString(
                            abResult,
                            0,
                            (nReturnCode - (nReturnCode > 0 ? 1 : 0))
                            ).Split('\0');
                }
            }
        }

        public static String fGetEntryValue(String _csFilePath, String section, String entry)
        {
            int nBufferSize = 250;

            while (true)
            {
                StringBuilder sbResult = new StringBuilder(nBufferSize);

                int nReturnCode =
                IniAccess.GetPrivateProfileString(
                    section,
                    entry,
                    "",
                    sbResult,
                    nBufferSize,
                    _csFilePath
                    );

                // For a single value, truncation returns the size minus one, so this threshold is
                // one higher than in the list methods.
                if (nReturnCode >= (nBufferSize - 1))
                {
                    nBufferSize *= 2;
                }
                else
                {
                    // Because the default is "", a missing section or key gives an empty string,
                    // not an error.
                    return sbResult.ToString();
                }
            }
        }

        public static int fWritePrivateProfileString(String FileName, String Section, String Key, String Value)
        {
            // WritePrivateProfileString deletes the key when the value is null, so an empty string
            // removes the entry instead of storing a blank value.
            if (Value.Length > 0)
            {
                return IniAccess.WritePrivateProfileString(Section, Key, Value, FileName);
            }
            else
            {
                return IniAccess.WritePrivateProfileString(Section, Key, null, FileName);
            }
        }
    }
}

/*
 * With four arguments, stores value args[3] under entry args[2] in section args[1] of the file
 * args[0], then prints each section as a bracketed header followed by its entries as name=value
 * lines.
 */
#:project ../src/IniAccess.csproj

using System;

namespace IniAccess
{
    class Example
    {
        static void Main(String[] args)
        {
            if (args.Length == 4)
            {
                IniAccess.fWritePrivateProfileString(args[0], args[1], args[2], args[3]);
            }

            foreach (String section in IniAccess.fGetSectionNames(args[0]))
            {
                Console.WriteLine("[" + section + "]");

                foreach (String entry in IniAccess.fGetEntryNames(args[0], section))
                {
                    Console.WriteLine(entry + "=" + IniAccess.fGetEntryValue(args[0], section, entry));
                }
            }
        }
    }
}

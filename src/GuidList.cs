/*
 * Package and command-set GUIDs; the command set is kept as a string for DTE lookups and as a Guid
 * for CommandIDs.
 */
using System;

namespace FenreRix.TabsStudioE
{
    static class GuidList
    {
        public const string         guidTabsStudioEPkgString = "6ec0120e-d035-4ad7-89d8-629a89f4e4b0";
        public const string         guidTabsStudioECmdSetString = "fd2c2cd0-a76e-415a-9a1a-d40a0ef195b7";

        public static readonly Guid guidTabsStudioECmdSet = new Guid(guidTabsStudioECmdSetString);
    }
}

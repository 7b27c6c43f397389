/*
 * Holds three string constants, each equal to its own name, for the main toolbar region, the main
 * region and the status bar region.
 */
using System;

namespace UFIDA.U8.Portal.Common {
    public static class RegionNames {
        public const String MainToolBarRegion = "MainToolBarRegion";
        public const String MainRegion = "MainRegion";
        public const String StatusBarRegion = "StatusBarRegion";
    }
}

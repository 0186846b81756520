using System;
using System.Globalization;

namespace Global.Config
{
    public static class BuildInfo
    {
        public static readonly string ProductCulture = "en-US";
        public static readonly string ProductUICulture = "en";
        public static readonly string ProductLocale = "EN";
        public static readonly string ProductVersion = "2.4.4.0";
        public static readonly string ProductVariant = "ZenvalorDroid Demo";
        public static readonly string ProductSuffix = "";
        public static readonly string Manufacturer = "CyneRex";

        /// <summary>
        /// PipelineId, then the BuildDate string, joined by a dot.
        /// </summary>
        public static readonly string BuildId = "149828.08.12.2025";
        public static readonly string PipelineId = "149828";
        public static readonly string CommitShortSha = "21f91ba1";
        /// <summary>
        /// Parsed with the invariant culture when the class initializes; a string not matching
        /// MM.dd.yyyy throws, which breaks access to every field.
        /// </summary>
        public static readonly DateTime BuildDate = DateTime.ParseExact("08.12.2025", "MM.dd.yyyy", CultureInfo.InvariantCulture);
    }
}

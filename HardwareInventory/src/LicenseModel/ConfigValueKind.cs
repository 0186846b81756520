namespace LicenseModel
{
    /// <summary>
    /// The type of two CodecSettings fields; nothing reads its values.
    /// </summary>
    internal enum ConfigValueKind
    {
    }
}

/*
 * Defines COM authentication capability flags; each member is one bit, so values combine with
 * bitwise OR, for example MutualAuth | StaticCloaking gives 0x21.
 */
namespace Syromex.COM
{
    /// <summary>
    /// COM authentication capabilities.
    /// </summary>
    internal enum EOAC
    {
        None = 0x0,
        MutualAuth = 0x1,
        StaticCloaking = 0x20,
        DynamicCloaking = 0x40,
        AnyAuthority = 0x80,
        MakeFullsic = 0x100,
        Default = 0x800,
        /// <summary>
        /// Members are not in numeric order; only the bit values matter.
        /// </summary>
        SecureRefs = 0x2,
        AccessControl = 0x4,
        AppId = 0x8,
        Dynamic = 0x10,
        RequireFullsic = 0x200,
        AutoImpersonate = 0x400,
        NoCustomMarshal = 0x2000,
        DisableAAA = 0x1000,
    }
}

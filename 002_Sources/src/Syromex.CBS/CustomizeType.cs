/*
 * Lists three customization kinds, with None as the zero default.
 */
namespace Syromex.CBS
{
    public enum CustomizeType
    {
        None = 0,
        Normal = 1,
        DR = 2,
    }
}

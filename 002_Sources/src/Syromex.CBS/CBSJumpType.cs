/*
 * Lists three handling modes, jump, hide and disable, numbered 0 to 2.
 */
namespace Syromex.CBS
{
    public enum CBSJumpType
    {
        Jump = 0,
        Hide = 1,
        Disable = 2,
    }
}

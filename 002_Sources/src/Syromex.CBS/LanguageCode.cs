/*
 * Lists interface language codes as consecutive integers from 1, with Unknown taking 0.
 */
using System.Reflection;

namespace Syromex.CBS
{
    /// <summary>
    /// Interface language codes.
    /// </summary>
    [Obfuscation(Exclude = false, ApplyToMembers = true)]
    public enum LanguageCode
    {
        /// <summary>
        /// Zero is the value of a default-initialized LanguageCode, so it stands for no language
        /// chosen.
        /// </summary>
        Unknown = 0,
        ENG = 1,
        CHS = 2,
        CHT = 3,
        ZHH = 4,
        FRA = 5,
        ESP = 6,
        ESM = 7,
        DEU = 8,
        JPN = 9,
        PTG = 10,
        RUS = 11,
        ITA = 12,
        PLK = 13,
        ARA = 14,
        HEB = 15,
        KOR = 16,
        NLD = 17,
        ESN = 18,
        NOR = 19,
        DAN = 20,
        SVE = 21,
        MSL = 22,
        ARG = 23,
        FIN = 24,
        SLV = 25,
        ELL = 26,
        CSY = 27,
        TRK = 28,
        IDN = 29,
    }
}

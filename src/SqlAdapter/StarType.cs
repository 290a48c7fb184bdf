/*
 * Nineteen spectral classes in O-to-M order, from O3 as 0 through M8 as 18.
 */
namespace SqlAdapter
{
    public enum StarType
    {
        O3,
        O5,
        O8,
        B0,
        B3,
        B5,
        B8,
        A0,
        A5,
        F0,
        F5,
        G0,
        G2,
        G5,
        K0,
        K5,
        M0,
        M5,
        M8
    }
}

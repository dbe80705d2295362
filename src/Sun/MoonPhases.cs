/*
 * Eight moon phases in cycle order, newmoon 0 through waningcrescent 7.
 */
namespace Sun
{
    public enum MoonPhases
    { 
        newmoon, waxingcrescent, firstquarter, waxinggibbous, fullmoon, waninggibbous, lastquarter, waningcrescent
    }
}

/*
 * Sets which comparison of value against minimum makes the integer up-down show its off text.
 */
namespace ALMETO.Controls
{
    public enum OffValueComparison
    {
        OnlyEqual, EqualOrLess, OnlyLess
    }
}

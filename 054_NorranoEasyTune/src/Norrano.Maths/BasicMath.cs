namespace Norrano.Maths
{
    public static class BasicMath
    {
        /// <summary>
        /// A stored value in its unit: value / precision (a precision of 0 counts as 1).
        /// </summary>
        public static float Division(int value, int precision)
        {
            return precision == 0 ? value : value / (float)precision;
        }
    }
}

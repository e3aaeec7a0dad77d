/*
 * Holds one lighting registry key's AmbientLightingEnabled reading and defines equality on that
 * number alone, both as overrides and as a comparer for sequence checks. Reg_Key and is_Root_Key
 * are ignored, so entries for different keys with the same value compare equal.
 */
using System.Collections.Generic;

namespace TalnoRel
{
    public class Dynamic_Lighting_REG_Class_Comparer : IEqualityComparer<Dynamic_Lighting_REG_Class>
    {
        public bool Equals(Dynamic_Lighting_REG_Class x, Dynamic_Lighting_REG_Class y)
        {
            if (ReferenceEquals(x, y)) return true;
            // Null equals only null, and GetHashCode gives 0 for null.
            if (x is null || y is null) return false;
            return x.AmbientLightingEnabled_value == y.AmbientLightingEnabled_value;
        }

        public int GetHashCode(Dynamic_Lighting_REG_Class obj)
        {
            if (obj is null) return 0;
            return obj.AmbientLightingEnabled_value.GetHashCode();
        }
    }

    public class Dynamic_Lighting_REG_Class
    {
        public string Reg_Key { get; set; }
        public int AmbientLightingEnabled_value { get; set; }
        public bool is_Root_Key { get; set; }


        public override bool Equals(object obj)
        {
            var other = obj as Dynamic_Lighting_REG_Class;
            return other != null &&
                   AmbientLightingEnabled_value == other.AmbientLightingEnabled_value;
        }

        public override int GetHashCode()
        {
            return AmbientLightingEnabled_value.GetHashCode();
        }

    }
}

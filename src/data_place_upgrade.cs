using System;
using UnityEngine;

public static class data_place_upgrade
{
    /// <summary>
    /// Stat by level. A Value stat is added (0.25 reads as +25%): value_base + value_lv * lv. A
    /// Multiply stat is a factor (1.25 reads as +25%): value_base * value_lv ^ lv.
    /// </summary>
    [Serializable]
    public class BuffFormular
    {
        public enum ApplyType
        {
            Value,
            Multiply,
        }

        public ApplyType op_type;
        public float value_base;
        public float value_lv;

        public float Calculate(int lv)
        {
            if (op_type == ApplyType.Value)
            {
                return value_base + value_lv * lv;
            }
            return value_base * Mathf.Pow(value_lv, lv);
        }
    }
}

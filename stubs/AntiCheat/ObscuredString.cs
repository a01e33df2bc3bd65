// Stand-in for the anti-cheat toolkit's ObscuredString: a plain string kept as it is, a class like
// the original, converting to and from string implicitly (null stays null).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString
    {
        private string value;

        private ObscuredString(string value)
        {
            this.value = value;
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value == null ? null : value.value;
        }

        public override string ToString()
        {
            return value;
        }
    }
}

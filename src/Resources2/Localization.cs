// Stand-in for the program's hidden strings: each accessor returns its own name. These name
// dependency properties, so each stays unique for its owner type.
namespace Resources2
{
    public static class Localization
    {
        public static string StringSlot0() => nameof(StringSlot0);
        public static string StringSlot1() => nameof(StringSlot1);
        public static string StringSlot2() => nameof(StringSlot2);
        public static string StringSlot3() => nameof(StringSlot3);
        public static string StringSlot52() => nameof(StringSlot52);
        public static string StringSlot53() => nameof(StringSlot53);
        public static string StringSlot54() => nameof(StringSlot54);
        public static string StringSlot55() => nameof(StringSlot55);
        public static string StringSlot56() => nameof(StringSlot56);
    }
}

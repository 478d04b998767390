// Resource ids of the files in Resources/, as the Android build generates them.
namespace HomeVidy
{
    public partial class Resource
    {
        public partial class Id
        {
            public const int MainWV = 0x7f080000;
        }
        public partial class Layout
        {
            public const int activity_best = 0x7f0b0000;
            public const int activity_welcome = 0x7f0b0001;
        }
    }
}

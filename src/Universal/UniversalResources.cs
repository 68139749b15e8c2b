using System.Drawing;

namespace Universal
{
    /// <summary>
    /// Images of the shared dialogs. The original images are not part of the sources: each is a
    /// blank placeholder of its size.
    /// </summary>
    public static class UniversalResources
    {
        public static Bitmap button_ok
        {
            get { return new Bitmap(16, 16); }
        }

        public static Bitmap button_cancel
        {
            get { return new Bitmap(16, 16); }
        }

        public static Bitmap logo_EltaTo
        {
            get { return new Bitmap(100, 40); }
        }
    }
}

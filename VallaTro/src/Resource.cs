/*
 * Generated Android resource ID constants for XML resources; the private constructors keep the
 * nested classes as holders of constants only.
 */
namespace VallaTro
{
    public partial class Resource {

        public partial class Styleable {

            private Styleable() {
            }
        }

        public class Xml {

            // aapt resource value: 0x7F130000
            public const int image_share_filepaths = 2131951616;

            // aapt resource value: 0x7F130001
            public const int microsoft_maui_essentials_fileprovider_file_paths = 2131951617;

            static Xml() {
                // When the type is initialized, the static constructor asks the Android runtime's
                // ResourceIdManager to update the resource ID values.
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Xml() {
            }
        }
    }
}

/*
 * Holds the display data for one radio option. Tag is fixed per instance to a new GUID string,
 * which gives each option its own identifier that cannot be reassigned.
 */
using Obroria.UserExperience;
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class RadioButtonContent
    {
        public string Title { get; set; }
        public string Tag { get; }
        public object Data { get; set; }
        public string ImageSrc { get; set; }
        public string AutomationIdName { get; set; }

        public RadioButtonContent()
        {
            Tag = System.Guid.NewGuid().ToString();
        }
    }
}

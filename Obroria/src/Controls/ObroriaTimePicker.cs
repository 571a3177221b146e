/*
 * Subclasses TimePicker without adding any behavior; its constructor is empty.
 */
using Xamarin.Forms;

namespace Obroria.Controls
{
    public class ObroriaTimePicker : TimePicker
    {
        public ObroriaTimePicker()
        {
            
        }
    }
}

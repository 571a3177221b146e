/*
 * Return action kinds for a control: next, done or search.
 */
namespace Obroria.Controls
{
    public enum ReturnType
    {
        Next, 
        Done,
        Search
    }
}

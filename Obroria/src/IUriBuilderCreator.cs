/*
 * Factory that starts a URI builder from a base uri string.
 */
namespace Obroria
{
    public interface IUriBuilderCreator
    {
        IUriBuilder Create(string uri);
    }
}

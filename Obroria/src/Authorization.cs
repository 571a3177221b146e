/*
 * HTTP authorization schemes a request can use: Basic, Bearer, or none.
 */
namespace Obroria
{
    public enum Authorization
    {
        Basic,
        Bearer,
        None
    }
}

/*
 * Answers whether an image with the given name exists.
 */
namespace Obroria.Utils
{
    public interface IImageHelper
    {
        bool ImageExists(string imageName);
    }
}

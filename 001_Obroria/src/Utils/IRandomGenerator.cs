namespace Obroria.Utils
{
    public interface IRandomGenerator
    {
        int GetRandomInt(int seed = -1);
    }
}

namespace Obroria.Utils
{
    // A page or view model that the container creates and that is then handed its arguments.

    public interface IContainerInitializable<T1>
    {
        void Initialize(T1 arg1);
    }

    public interface IContainerInitializable<T1, T2>
    {
        void Initialize(T1 arg1, T2 arg2);
    }

    public interface IContainerInitializable<T1, T2, T3, T4>
    {
        void Initialize(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
    }
}

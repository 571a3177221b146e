using System;
using System.Linq;
using System.Reflection;
using SimpleInjector;
using SimpleInjector.Advanced;

namespace Obroria.RobotCore
{
    /// <summary>
    /// Picks, of a type's public constructors, the one with the most parameters that the container
    /// can supply.
    /// </summary>
    public class MostResolvableParametersConstructorResolutionBehavior : IConstructorResolutionBehavior
    {
        private readonly Container _container;

        public MostResolvableParametersConstructorResolutionBehavior(Container container)
        {
            _container = container;
        }

        public ConstructorInfo TryGetConstructor(Type implementationType, out string errorMessage)
        {
            var constructor = implementationType.GetConstructors()
                .Where(ctor => ctor.GetParameters().All(CanBeResolved))
                .OrderByDescending(ctor => ctor.GetParameters().Length)
                .FirstOrDefault();
            errorMessage = constructor == null
                ? $"{implementationType} has no public constructor whose parameters can all be resolved."
                : null;
            return constructor;
        }

        private bool CanBeResolved(ParameterInfo parameter)
            => _container.GetRegistration(parameter.ParameterType, false) != null
               || (parameter.ParameterType.IsClass && !parameter.ParameterType.IsAbstract && parameter.ParameterType != typeof(string)
                   && _container.Options.ResolveUnregisteredConcreteTypes);
    }
}

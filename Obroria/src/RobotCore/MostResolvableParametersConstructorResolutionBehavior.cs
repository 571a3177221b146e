using System;
using System.Linq;
using System.Reflection;
using SimpleInjector;
using SimpleInjector.Advanced;

namespace Obroria.RobotCore
{
    /// <summary>
    /// Picks, of a type's public constructors, the one with the most parameters that the container
    /// can supply. While registrations are still being made every constructor counts, and a type
    /// with a single constructor always gets that one.
    /// </summary>
    public class MostResolvableParametersConstructorResolutionBehavior : IConstructorResolutionBehavior
    {
        private readonly Container _container;

        public MostResolvableParametersConstructorResolutionBehavior(Container container)
        {
            _container = container;
        }

        private bool IsCalledDuringRegistrationPhase => !_container.IsLocked;

        public ConstructorInfo TryGetConstructor(Type implementationType, out string errorMessage)
        {
            var constructors = implementationType.GetConstructors();
            var constructor = constructors
                .Where(ctor => IsCalledDuringRegistrationPhase || constructors.Length == 1 || ctor.GetParameters().All(CanBeResolved))
                .OrderByDescending(ctor => ctor.GetParameters().Length)
                .FirstOrDefault();
            errorMessage = constructor == null
                ? $"{implementationType} has no public constructor whose parameters can all be resolved."
                : null;
            return constructor;
        }

        private bool CanBeResolved(ParameterInfo parameter)
            => _container.Options.DependencyInjectionBehavior.GetInstanceProducer(new InjectionConsumerInfo(parameter), false) != null;
    }
}

/*
 * Plain data holders for SimpleInjector registrations: an instance type alone, or an interface
 * with its concrete type and Lifestyle.
 */
using System;
using SimpleInjector;

namespace Obroria.Utils
{
    public class RegistrationInstanceHolder
    {
        public Type InstanceType { get; set; }
    }

    public class RegistrationTypeHolder
    {
        public Type InterfaceType { get; set; }

        public Type ConcreteType { get; set; }

        public Lifestyle Scope { get; set; }
    }
}

/*
 * Java object that carries a managed BindingContext wherever a Java.Lang.Object is required.
 */
using System;

namespace Obroria.Droid.CustomRenderers
{
    public class Tag : Java.Lang.Object
    {
        public object BindingContext { get; set; }
    }
}

/*
 * Fluent URI builder: add named double, int or string parameters, then Build a Uri.
 */
using System;

namespace Obroria
{
    public interface IUriBuilder
    {
        Uri Build();

        IUriBuilder Add(string name, double paramValue);

        IUriBuilder Add(string name, int paramValue);

        IUriBuilder Add(string name, string paramValue);
    }
}

// Stand-in for Owin.dll (IAppBuilder) and the Use<T> extension of Microsoft.Owin, which no package registry serves.
// Does: collects the middleware types a startup registers and builds them into one chain, last registered innermost,
// ending in a 404. Does not: take delegates or objects as middleware (only OwinMiddleware types), keep app properties.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Owin;

namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>Adds a middleware type (an <see cref="OwinMiddleware"/> subclass whose constructor takes the next
        /// middleware followed by <paramref name="args"/>).</summary>
        IAppBuilder Use(object middleware, params object[] args);
    }

    public static class AppBuilderUseExtensions
    {
        public static IAppBuilder Use<T>(this IAppBuilder app, params object[] args)
        {
            return app.Use(typeof(T), args);
        }
    }

    internal sealed class AppBuilder : IAppBuilder
    {
        private readonly List<Tuple<Type, object[]>> middlewares = new List<Tuple<Type, object[]>>();

        public IAppBuilder Use(object middleware, params object[] args)
        {
            var type = middleware as Type;
            if (type == null || !typeof(OwinMiddleware).IsAssignableFrom(type))
            {
                throw new NotSupportedException("This OWIN stand-in takes only OwinMiddleware types as middleware.");
            }

            middlewares.Add(Tuple.Create(type, args ?? new object[0]));
            return this;
        }

        public OwinMiddleware Build()
        {
            OwinMiddleware next = new NotFoundMiddleware();
            for (int i = middlewares.Count - 1; i >= 0; i--)
            {
                var arguments = new object[] { next }.Concat(middlewares[i].Item2).ToArray();
                next = (OwinMiddleware)Activator.CreateInstance(middlewares[i].Item1, arguments);
            }

            return next;
        }

        private sealed class NotFoundMiddleware : OwinMiddleware
        {
            public NotFoundMiddleware() : base(null)
            {
            }

            public override System.Threading.Tasks.Task Invoke(OwinContext context)
            {
                context.Response.StatusCode = 404;
                return System.Threading.Tasks.Task.CompletedTask;
            }
        }
    }
}

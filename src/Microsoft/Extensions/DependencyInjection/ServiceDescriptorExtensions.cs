/*
 * Wraps a ServiceDescriptor so its implementation can be produced from a given provider without
 * resolving it through the container. A null descriptor gives null. Otherwise GetInstance tries,
 * in order, the stored instance, then the implementation type, then the factory, and casts the
 * result to T.
 */
using System;
using System.Runtime.CompilerServices;

namespace Microsoft.Extensions.DependencyInjection
{
    public static class ServiceDescriptorExtensions
    {
        public static ICalraraServiceDescriptor<T> ToCalraraServiceDescriptor<T>(this ServiceDescriptor descriptor)
        {
            if (descriptor == null)
            {
                return null;
            }

            return new CalraraServiceDescriptor<T>(descriptor);
        }

        private class CalraraServiceDescriptor<T>:ICalraraServiceDescriptor<T>
        {
            private ServiceDescriptor Descriptor { get; }
            
            public CalraraServiceDescriptor(ServiceDescriptor descriptor)
            {
                
                Descriptor = descriptor;
            }
            public T GetInstance(IServiceProvider provider)
            {
                if (Descriptor.ImplementationInstance != null)
                {
                    return (T)Descriptor.ImplementationInstance;
                }

                if (Descriptor.ImplementationType != null)
                {
                    // Builds a new object on every call, filling constructor parameters from the
                    // provider.
                    return (T)ActivatorUtilities.CreateInstance(provider, Descriptor.ImplementationType);
                }

                if (Descriptor.ImplementationFactory != null)
                {
                    return (T)Descriptor.ImplementationFactory.Invoke(provider);
                }

                // Reached only when the descriptor has no instance, type or factory.
                throw new InvalidOperationException($"Could not create instance for {Descriptor.ServiceType}");
            }
        }
    }
}

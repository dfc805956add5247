using System;
using System.Collections.Generic;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Ioc;

namespace PelriFen.Core.Common
{
    /// <summary>
    /// Hands ServiceLocator's requests to a SimpleIoc container; the .NET Standard build of MVVM
    /// Light's SimpleIoc does not implement IServiceLocator itself.
    /// </summary>
    public class SimpleIocServiceLocator : ServiceLocatorImplBase
    {
        private readonly SimpleIoc _container;

        public SimpleIocServiceLocator(SimpleIoc container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return key == null ? _container.GetInstance(serviceType) : _container.GetInstance(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.GetAllInstances(serviceType);
        }
    }
}

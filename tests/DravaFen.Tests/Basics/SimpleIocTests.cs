/*
 * Tests that SoldeNia's SimpleIoc and GalaSoft's SimpleIoc.Default behave as one registry, and
 * checks what each lookup method does for a type that was never registered. SimpleIoc.Default is
 * shared static state, so registrations made in one test stay in place for the other.
 */
using CommonServiceLocator;
using SoldeNia.Core.Desktop.IOC;
using Xunit;

namespace DravaFen.Tests.Basics;

public class SimpleIocTests
{
    [Fact]
    public void ResolvesWhatWasRegistered_InEitherNameOfTheContainer()
    {
        SimpleIoc ioc = SimpleIoc.Default;
        ioc.Register<IRegisteredByLocator>(() => new Service());
        // The type is registered through the GalaSoft container but resolved below through the
        // SoldeNia one. This shows that both names reach the same registrations.
        GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<IRegisteredByApp, Service>();
        // Pointing ServiceLocator at the same default container lets GetInstance resolve the same
        // singleton.
        ServiceLocator.SetLocatorProvider(() => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);

        Assert.True(ioc.IsRegistered<IRegisteredByLocator>());
        Assert.Same(ioc.Get<IRegisteredByLocator>(), ioc.GetService<IRegisteredByLocator>());
        Assert.Same(ioc.Get<IRegisteredByLocator>(), ServiceLocator.Current.GetInstance<IRegisteredByLocator>());
        Assert.IsType<Service>(ioc.Get<IRegisteredByApp>());
    }

    [Fact]
    public void WhatWasNotRegistered_IsNullFromGetService_AndThrowsFromGet()
    {
        SimpleIoc ioc = SimpleIoc.Default;

        Assert.False(ioc.IsRegistered<INeverRegistered>());
        Assert.Null(ioc.GetService<INeverRegistered>());
        // Get throws where GetService gives null, so a caller picks the method by whether a
        // missing service is an error.
        Assert.Throws<ActivationException>(() => ioc.Get<INeverRegistered>());
    }

    public interface IRegisteredByLocator { }

    public interface IRegisteredByApp { }

    public interface INeverRegistered { }

    public class Service : IRegisteredByLocator, IRegisteredByApp { }
}

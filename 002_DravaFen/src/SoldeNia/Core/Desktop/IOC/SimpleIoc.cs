using CommonServiceLocator;

namespace SoldeNia.Core.Desktop.IOC;

/// <summary>
/// The program's service container. It hands every call on to MvvmLight's shared default container,
/// so what App registers there (and hands to CommonServiceLocator) resolves here, and the other way
/// round: the two names are one container.
/// </summary>
public class SimpleIoc
{
    private readonly GalaSoft.MvvmLight.Ioc.SimpleIoc container;

    private SimpleIoc(GalaSoft.MvvmLight.Ioc.SimpleIoc container)
    {
        this.container = container;
    }

    /// <summary>
    /// The shared default container, over GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.
    /// </summary>
    public static SimpleIoc Default { get; } = new SimpleIoc(GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);

    public bool IsRegistered<T>() => container.IsRegistered<T>();

    /// <summary>
    /// The factory runs once, at the first resolve; later resolves get the same instance. A second
    /// registration of the same type throws InvalidOperationException.
    /// </summary>
    public void Register<T>(Func<T> factory) where T : class => container.Register(factory);

    /// <summary>
    /// The registered instance, or null when nothing is registered for T (as IServiceProvider does).
    /// </summary>
    public T GetService<T>() => container.IsRegistered<T>() ? container.GetInstance<T>() : default;

    /// <summary>
    /// The registered instance; throws <see cref="ActivationException"/> when nothing is registered
    /// for T.
    /// </summary>
    public T Get<T>() => container.GetInstance<T>();
}

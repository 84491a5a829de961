// Part of the stand-in for ReactiveUI.WPF / ReactiveUI.Events.WPF (which the registry does not serve).
using System.Windows;

namespace ReactiveUI;

/// <summary>A <see cref="Window"/> that is a view for <typeparamref name="TViewModel"/>.</summary>
/// <remarks>
/// ViewModel and DataContext are independent; setting one does not change the other. ViewModel is a
/// plain property, so ReactiveUI may read it off the UI thread when it activates the view.
/// </remarks>
public class ReactiveWindow<TViewModel> : Window, IViewFor<TViewModel>
    where TViewModel : class
{
    /// <summary>Gets or sets the view model.</summary>
    public TViewModel? ViewModel { get; set; }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (TViewModel?)value;
    }
}

// Part of the stand-in for ReactiveUI.WPF / ReactiveUI.Events.WPF (which the registry does not serve).
using System.Windows;
using System.Windows.Controls;

namespace ReactiveUI;

/// <summary>A <see cref="UserControl"/> that is a view for <typeparamref name="TViewModel"/>.</summary>
/// <remarks>ViewModel and DataContext are independent; setting one does not change the other.</remarks>
public class ReactiveUserControl<TViewModel> : UserControl, IViewFor<TViewModel>
    where TViewModel : class
{
    /// <summary>Identifies the <see cref="ViewModel"/> dependency property.</summary>
    public static readonly DependencyProperty ViewModelProperty =
        DependencyProperty.Register(
            nameof(ViewModel), typeof(TViewModel), typeof(ReactiveUserControl<TViewModel>), new PropertyMetadata(null));

    /// <summary>Gets or sets the view model.</summary>
    public TViewModel? ViewModel
    {
        get => (TViewModel?)GetValue(ViewModelProperty);
        set => SetValue(ViewModelProperty, value);
    }

    object? IViewFor.ViewModel
    {
        get => ViewModel;
        set => ViewModel = (TViewModel?)value;
    }
}

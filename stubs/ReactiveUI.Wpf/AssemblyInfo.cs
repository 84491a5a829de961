// Part of the stand-in for ReactiveUI.WPF / ReactiveUI.Events.WPF (which the registry does not serve).
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://reactiveui.net", "ReactiveUI")]

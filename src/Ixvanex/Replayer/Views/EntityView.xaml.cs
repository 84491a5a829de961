using System.Windows;
using System.Windows.Controls;
using Ixvanex.FightService.Actions;

namespace Ixvanex.Replayer.Views
{
    public partial class EntityView : UserControl
    {
        /// <summary>
        /// Has no content of its own; EntitiesView sets its DataContext to an entity layout.
        /// </summary>
        public EntityView()
        {
            InitializeComponent();
        }
    }
}

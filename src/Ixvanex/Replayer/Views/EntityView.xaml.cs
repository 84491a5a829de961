using System.Windows;
using System.Windows.Controls;
using Ixvanex.FightService.Actions;

namespace Ixvanex.Replayer.Views
{
    public partial class EntityView : UserControl
    {
        /// <summary>
        /// Shows the image of the entity layout that EntitiesView sets as its DataContext, at the
        /// layout's position.
        /// </summary>
        public EntityView()
        {
            InitializeComponent();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using Solnolia.Common.Contracts.Enum;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.Controls.Dialogs;
using Solnolia.Controls.UserControls.ColorMap;
using Solnolia.Controls.UserControls.ColorPalette;
using Solnolia.Controls.UserControls.CustomProperty;
using Solnolia.JVWorkspaceModel.Workspace;
using Xunit;

namespace JetControls.Tests
{
    [Collection("host")]
    public class CustomPropertyTests
    {
        private readonly Host _host;
        public CustomPropertyTests(Host host) { _host = host; }

        private static string Map(string color) => string.Join("|", Enumerable.Repeat(color, 256));

        // L6: the editors the host opens for custom properties: text, image and SVG lists shown, moved up and given back,
        // a text list's editor in the resource grid the host opens, opened again after another cell was edited,
        // a colour map switched between its colour types, a palette read back, a colour picked in the colour dialog.
        [Fact]
        public void CustomPropertyEditors_EditListsColourMapPaletteAndColour()
        {
            using (var form = new Form())
            {
                var list = new UCEditCustomProperty();
                var map = new ColorMapEditor();
                var palette = new ColorPaletteEditor();
                form.Controls.AddRange(new Control[] { list, map, palette });
                map.SetColorTypeSelection("2-Colors\n16-Colors\n256-Colors", "16-Colors");
                map.SetMappingMonochrome(Map("#FFFFFF"));
                map.SetMapping16Colors(Map("#FF0000"));
                map.SetMapping256Colors(Map("#00FF00"));
                form.Show();

                foreach (ResourceType type in new[] { ResourceType.TEXTLIST, ResourceType.IMAGELIST, ResourceType.SVGLIST })
                {
                    list.Initialize("a.svg\nb.svg", "", type);
                    Assert.Equal("a.svg\nb.svg", list.GetResult());
                    var grid = Host.Find<DevExpress.XtraGrid.GridControl>(list, g => g.Visible);
                    ((DevExpress.XtraGrid.Views.Base.ColumnView)grid.MainView).FocusedRowHandle = 1;
                    grid.EmbeddedNavigator.Buttons.DoClick(grid.EmbeddedNavigator.Buttons.CustomButtons[0]);
                    Assert.Equal("b.svg\na.svg", list.GetResult());
                }

                EventHandler answer = null;
                answer = (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "DlgAddResource");
                    if (dialog == null)
                        return;
                    Application.Idle -= answer;
                    Host.Find<TextBox>(dialog).Text = "Texts.jrc";
                    dialog.AcceptButton.PerformClick();
                };
                Application.Idle += answer;
                _host.Window.Controller.OnCommand(_host.Window.WorkspaceView, _host.Stx, "AddResource");
                var resource = _host.Stx.ResourcesFolderItem.Items.OfType<JVResourceItem>().Single(r => r.Name == "Texts.jrc");
                var texts = _host.Stx.ResourceManager.GetResource(resource.Guid);
                DataRow textList = texts.DataTableResources.NewRow();
                textList[ResXML.TYPE] = ResourceType.TEXTLIST.ToString();
                textList[ResXML.ID] = "LIST_1";
                textList["English"] = "a\nb";
                texts.DataTableResources.Rows.Add(textList);
                texts.IsModified = true;
                Assert.True(_host.Stx.Save(true, true, false));
                _host.Window.Show();
                _host.Window.Controller.OnCommand(_host.Window.WorkspaceView, resource, "Open");
                var view = (GridView)Host.Find<GridControl>(_host.Window.Controls.Find(resource.ItemPath, true).Single(), g => g.Visible).MainView;
                view.FocusedRowHandle = 0;
                for (int i = 0; i < 2; i++)
                {
                    view.FocusedColumn = view.Columns["English"];
                    view.ShowEditor();
                    var editor = (PopupContainerEdit)view.ActiveEditor;
                    editor.ShowPopup();
                    Assert.True(editor.IsPopupOpen);
                    editor.ClosePopup();
                    view.FocusedColumn = view.Columns[ResXML.ID];
                    view.ShowEditor();
                }

                // Leaving the 16-colour map keeps it in its own slot; the 256-colour map stays as it was.
                Host.Find<ComboBox>(map).SelectedItem = "2-Colors";
                Assert.Equal("2-Colors", map.GetColorType());
                Assert.Equal(Map("#FF0000"), map.GetMapping16Colors());
                Assert.Equal(Map("#00FF00"), map.GetMapping256Colors());

                palette.SetColorPalette("#80FF0010|#FF00FF00|bad");
                Assert.Equal("#80FF0010|#FF00FF00", palette.GetColorPalette());
            }
            using (var dialog = new JetColorDialog { Colors = new List<Color> { Color.Black, Color.Lime }, SelectedColor = Color.Black })
            {
                dialog.Show();
                Host.Find<Button>(dialog, b => b.BackColor.ToArgb() == Color.Lime.ToArgb()).PerformClick();
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal(Color.Lime.ToArgb(), dialog.SelectedColor.ToArgb());
            }
        }
    }
}

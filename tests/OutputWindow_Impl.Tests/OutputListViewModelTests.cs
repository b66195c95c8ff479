/*
 * Checks that messages added through the output list service are counted per category in the
 * button captions. It also checks that unchecking the error filter leaves the other categories in
 * insertion order and that Clear resets both the counts and the list. The same view model is used
 * directly and through its IOutputListService side.
 */
using System.Linq;
using OutputWindow_Contracts.Enums;
using OutputWindow_Contracts.Models;
using OutputWindow_Contracts.ViewModels;
using OutputWindow_Impl.ViewModels;
using Xunit;

public class OutputListViewModelTests
{
    class BuildMessage : IOutputListItem
    {
        public BuildMessage(OutputListCategory category) { Category = category; }
        public OutputListCategory Category { get; }
        /// <summary>
        /// Only Category varies between items; the other members are fixed.
        /// </summary>
        public int ObjectId => 7;
        public string Description => "message";
        public uint ErrorCode => 5010;
        public string ProjectName => "Plant";
    }

    [Fact]
    public void BuildMessagesAreAddedCountedFilteredAndCleared()
    {
        var viewModel = new OutputListViewModel(null);
        IOutputListService service = viewModel;
        service.Add(new BuildMessage(OutputListCategory.Error), new BuildMessage(OutputListCategory.Warning),
            new BuildMessage(OutputListCategory.Info), new BuildMessage(OutputListCategory.Error));
        Assert.Equal("2 Errors", viewModel.ButtonContentErrors);
        Assert.Equal("1 Warnings", viewModel.ButtonContentWarnings);
        // Info items are counted under the caption Messages.
        Assert.Equal("1 Messages", viewModel.ButtonContentInfos);

        // The checked state is set first and is applied when OnButtonFilterClicked runs.
        viewModel.ButtonFilterErrorIsChecked = false;
        viewModel.OnButtonFilterClicked();
        Assert.Equal(new[] { OutputListCategory.Warning, OutputListCategory.Info },
            viewModel.Items.Cast<IOutputListItem>().Select(item => item.Category).ToArray());

        service.Clear();
        Assert.Equal("0 Errors", viewModel.ButtonContentErrors);
        Assert.Empty(viewModel.Items.Cast<object>());
    }
}

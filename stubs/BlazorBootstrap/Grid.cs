// Stand-in for Blazor.Bootstrap's Grid (not served by NuGet here): asks its DataProvider for the
// rows when first rendered and when RefreshDataAsync is called, shows a header cell per column and
// a row per item, and raises OnRowClick with the item of the row clicked.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BlazorBootstrap;

public delegate Task<GridDataProviderResult<TItem>> GridDataProviderDelegate<TItem>(GridDataProviderRequest<TItem> request);

public class GridDataProviderRequest<TItem>
{
    /// <summary>
    /// Returns every item with its count. This stub's request carries no filter, sort or page,
    /// whereas Blazor.Bootstrap's ApplyTo filters, sorts and pages the data.
    /// </summary>
    public GridDataProviderResult<TItem> ApplyTo(IEnumerable<TItem> data) =>
        new() { Data = data, TotalCount = data.Count() };
}

public class GridDataProviderResult<TItem>
{
    public IEnumerable<TItem>? Data { get; init; }
    public int? TotalCount { get; init; }
}

public class GridRowEventArgs<TItem>(TItem item) : EventArgs
{
    public TItem Item { get; } = item;
}

public class Grid<TItem> : ComponentBase
{
    private readonly List<GridColumn<TItem>> columns = new();
    private IEnumerable<TItem> items = Enumerable.Empty<TItem>();

    [Parameter] public string? Class { get; set; }
    [Parameter] public GridDataProviderDelegate<TItem>? DataProvider { get; set; }
    [Parameter] public bool Responsive { get; set; }
    [Parameter] public bool AllowRowClick { get; set; }
    [Parameter] public string? HeaderRowCssClass { get; set; }
    [Parameter] public EventCallback<GridRowEventArgs<TItem>> OnRowClick { get; set; }
    /// <summary>
    /// Ignored in this stub, which renders no pager. Blazor.Bootstrap uses this format for its
    /// pagination text.
    /// </summary>
    [Parameter] public string? PaginationItemsTextFormat { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }

    internal void AddColumn(GridColumn<TItem> column)
    {
        columns.Add(column);
        StateHasChanged();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
            await RefreshDataAsync();
    }

    public async Task RefreshDataAsync()
    {
        if (DataProvider is not null)
            items = (await DataProvider(new GridDataProviderRequest<TItem>()))?.Data ?? Enumerable.Empty<TItem>();
        StateHasChanged();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<Grid<TItem>>>(0);
        builder.AddComponentParameter(1, "Value", this);
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", ChildContent);
        builder.CloseComponent();
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", Responsive ? "table-responsive" : null);
        builder.OpenElement(6, "table");
        builder.AddAttribute(7, "class", Class);
        builder.OpenElement(8, "thead");
        builder.OpenElement(9, "tr");
        builder.AddAttribute(10, "class", HeaderRowCssClass);
        foreach (var column in columns)
        {
            builder.OpenElement(11, "th");
            builder.AddContent(12, column.HeaderText);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(13, "tbody");
        foreach (var item in items)
        {
            builder.OpenElement(14, "tr");
            if (AllowRowClick)
                builder.AddAttribute(15, "onclick", EventCallback.Factory.Create(this, () => OnRowClick.InvokeAsync(new GridRowEventArgs<TItem>(item))));
            foreach (var column in columns)
            {
                builder.OpenElement(16, "td");
                builder.AddContent(17, column.ChildContent, item);
                builder.CloseElement();
            }
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}

public class GridColumn<TItem> : ComponentBase
{
    [CascadingParameter] public Grid<TItem> Grid { get; set; } = default!;
    [Parameter] public string? HeaderText { get; set; }
    /// <summary>
    /// Ignored in this stub. Blazor.Bootstrap uses it for sorting and filtering by the column.
    /// </summary>
    [Parameter] public string? PropertyName { get; set; }
    [Parameter] public RenderFragment<TItem>? ChildContent { get; set; }

    protected override void OnInitialized() => Grid.AddColumn(this);
}

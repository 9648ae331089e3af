// Stand-in for Blazor.Bootstrap's Modal (not served by NuGet here): when shown, a dialog over
// the page with its title, body and footer; hidden, nothing.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BlazorBootstrap;

public class Modal : ComponentBase
{
    private bool shown;

    [Parameter] public string? Title { get; set; }
    [Parameter] public RenderFragment? BodyTemplate { get; set; }
    [Parameter] public RenderFragment? FooterTemplate { get; set; }

    public Task ShowAsync() => SetShown(true);

    public Task HideAsync() => SetShown(false);

    /// <summary>
    /// Here showing and hiding only set a field and re-render, with no JavaScript, transition or
    /// OnShown and OnHidden events, all of which the Blazor.Bootstrap Modal has.
    /// </summary>
    private Task SetShown(bool value)
    {
        shown = value;
        return InvokeAsync(StateHasChanged);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!shown)
            return;
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "modal");
        builder.AddAttribute(2, "style", "display: block; position: fixed; inset: 0; z-index: 1050; background: rgba(0, 0, 0, 0.5)");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "modal-content");
        builder.AddAttribute(5, "role", "dialog");
        builder.AddAttribute(6, "style", "background: white; color: black; margin: 15vh auto; max-width: 500px; padding: 1rem; border-radius: 0.5rem");
        builder.OpenElement(7, "h5");
        builder.AddAttribute(8, "class", "modal-title");
        builder.AddContent(9, Title);
        builder.CloseElement();
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "modal-body");
        builder.AddContent(12, BodyTemplate);
        builder.CloseElement();
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "modal-footer");
        builder.AddContent(15, FooterTemplate);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}

// Stand-in for Blazor.Bootstrap's Button (not served by NuGet here): a button element that
// passes on class, style and onclick, with the colour as a Bootstrap class.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace BlazorBootstrap;

public enum ButtonColor { Primary, Secondary }

public class Button : ComponentBase
{
    [Parameter] public ButtonColor? Color { get; set; }
    [Parameter] public RenderFragment? ChildContent { get; set; }
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? Attributes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddMultipleAttributes(2, Attributes);
        if (Color is not null)
            builder.AddAttribute(3, "class", $"btn-{Color.ToString()!.ToLowerInvariant()} {Attributes?.GetValueOrDefault("class")}");
        builder.AddContent(4, ChildContent);
        builder.CloseElement();
    }
}

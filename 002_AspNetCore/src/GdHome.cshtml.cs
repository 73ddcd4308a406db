/*
 * Renders a home page with two columns: a numbered list of form template names and a numbered list
 * of printers, each shown as its display name followed by its type in brackets. Printers whose
 * type is "GROUP_PRINTER" also get a nested list of their member printers, each shown the same
 * way. Markup is written strictly in document order, with each chunk of output wrapped in a
 * BeginContext/EndContext pair.
 */
#pragma warning disable 1591

namespace AspNetCore
{
    using System;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Mvc;
    using Microsoft.AspNetCore.Mvc.Rendering;
    using Microsoft.AspNetCore.Mvc.ViewFeatures;
    using FormService.Models;

    /// <summary>
    /// The model is dynamic, so FormTemplates, Printers and their members are bound at run time,
    /// and a missing member fails only when the page renders.
    /// </summary>
    public class _Views_Home_GdHome_cshtml : global::Microsoft.AspNetCore.Mvc.Razor.RazorPage<dynamic>
    {
        #pragma warning disable 1998
        public override async global::System.Threading.Tasks.Task ExecuteAsync()
        {
            // ViewData is shared with the layout that wraps this view, which is how the title
            // reaches the page head.
            ViewData["Title"] = "Home Page";

#line default
#line hidden
            // The arguments give the chunk's position and length in the template source, and
            // whether the chunk is literal markup (true) or an evaluated expression (false).
            BeginContext(45, 96, true);
            WriteLiteral("\r\n<div class=\"row\">\r\n    <div class=\"col-md-4\">\r\n        <h2>Form Templates</h2>\r\n        <ol>\r\n");
            EndContext();
#line 9 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
             // An empty collection still produces the heading and an empty ol element.
             foreach (var template in Model.FormTemplates)
            {

#line default
#line hidden
            BeginContext(219, 20, true);
            WriteLiteral("                <li>");
            EndContext();
            BeginContext(240, 17, false);
#line 11 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
               // Write HTML-encodes the value, unlike WriteLiteral, which emits its text
               // unchanged.
               Write(template.Name);

#line default
#line hidden
            EndContext();
            BeginContext(257, 7, true);
            WriteLiteral("</li>\r\n");
            EndContext();
#line 12 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
            }

#line default
#line hidden
            BeginContext(279, 99, true);
            WriteLiteral("        </ol>\r\n    </div>\r\n    <div class=\"col-md-4\">\r\n        <h2>GD Printers</h2>\r\n        <ol>\r\n");
            EndContext();
#line 19 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
             foreach (var printer in Model.Printers)
            {

#line default
#line hidden
            BeginContext(447, 20, true);
            WriteLiteral("                <li>");
            EndContext();
            BeginContext(468, 19, false);
#line 21 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
               Write(printer.DisplayName);

#line default
#line hidden
            EndContext();
            BeginContext(487, 2, true);
            WriteLiteral(" [");
            EndContext();
            BeginContext(490, 12, false);
#line 21 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
                                          Write(printer.Type);

#line default
#line hidden
            EndContext();
            BeginContext(502, 8, true);
            WriteLiteral("]</li>\r\n");
            EndContext();
#line 22 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
                
                // The comparison is exact and case-sensitive, so "group_printer" would not match
                // and would get no nested list.
                if (printer.Type == "GROUP_PRINTER")
                {

#line default
#line hidden
            BeginContext(586, 26, true);
            WriteLiteral("                    <ol>\r\n");
            EndContext();
#line 25 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
                         // This relies on every printer typed "GROUP_PRINTER" actually being a
                         // GroupPrinter. For any other object, the as cast yields null and reading
                         // Printers throws.
                         foreach (var groupedPrinter in (printer as GroupPrinter).Printers)
                        {

#line default
#line hidden
            BeginContext(730, 32, true);
            WriteLiteral("                            <li>");
            EndContext();
            BeginContext(763, 24, false);
#line 27 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
                           Write(groupedPrinter.DisplayName);

#line default
#line hidden
            EndContext();
            BeginContext(787, 2, true);
            WriteLiteral(" [");
            EndContext();
            BeginContext(790, 17, false);
#line 27 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
                                                     Write(groupedPrinter.Type);

#line default
#line hidden
            EndContext();
            BeginContext(807, 8, true);
            WriteLiteral("]</li>\r\n");
            EndContext();
#line 28 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
                        }

#line default
#line hidden
            BeginContext(842, 27, true);
            // The nested list comes after the parent's closing li tag, so it sits directly inside
            // the outer ol rather than inside the parent's item.
            WriteLiteral("                    </ol>\r\n");
            EndContext();
#line 29 "C:\Users\devuser\code\buildtools\Content\Views\Home\GdHome.cshtml"
                }
            }

#line default
#line hidden
            BeginContext(903, 35, true);
            WriteLiteral("        </ol>\r\n    </div>\r\n</div>\r\n");
            EndContext();
        }
        #pragma warning restore 1998
        /// <summary>
        /// These injected helpers have private setters and are assigned by the framework when the
        /// page is activated, before ExecuteAsync runs.
        /// </summary>
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IModelExpressionProvider ModelExpressionProvider { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IUrlHelper Url { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IViewComponentHelper Component { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IJsonHelper Json { get; private set; }
        [global::Microsoft.AspNetCore.Mvc.Razor.Internal.RazorInjectAttribute]
        public IHtmlHelper<dynamic> Html { get; private set; }
    }
}
#pragma warning restore 1591

/*
 * Checks the JSON that SerializeObject produces for report viewer and designer models. Properties
 * at their default value are left out, enum and flag members go through converters, and nested
 * objects, lists and dictionaries are written. The designer builders must fill the same model
 * lists whether given a fluent callback or a ready list. Each test builds a model, serializes it
 * through Json and compares the whole string, so member order and number formatting are part of
 * every expectation.
 */
using System.Collections.Generic;
using BoldReports.Models;
using BoldReports.Models.ReportViewer;
using BoldReports.ReportViewerEnums;
using BoldReports.Shared.Serializer;
using Xunit;

namespace BoldReports.AspNet.Core.Tests
{
    /// <summary>
    /// The serializer's rules: defaults left out, converters, nested objects and lists; what the builders put in the model.
    /// </summary>
    public class SerializerTests
    {
        /// <summary>
        /// A new serializer is made on each call, so no serializer state carries from one assertion
        /// to the next.
        /// </summary>
        private static string Json(object model)
        {
            return new SerializeObject().SerializeToJson(model);
        }

        [Fact]
        public void ValuesEqualToTheirDefaultAreLeftOut()
        {
            // "false" on a bool, 1 on a double, enum defaults, nested settings with nothing set, empty lists.
            Assert.Equal("{}", Json(new ReportViewerProperties()));
            // ZoomFactor is 1.5 because a value of 1 would count as the default and be left out.
            // The expected string writes zoomFactor before enableDropDownSearch, so the output
            // order is set by the serializer, not by the initializer.
            Assert.Equal("{\"zoomFactor\":1.5,\"enableDropDownSearch\":true}", Json(new ReportViewerProperties { EnableDropDownSearch = true, ZoomFactor = 1.5 }));
        }

        [Fact]
        public void ConvertersWriteTheirMembers()
        {
            Assert.Equal("{\"orientation\":\"Landscape\"}", Json(new PageSettings { Orientation = Orientation.Landscape }));
            // Print and Export combine into one flags value, which the converter writes as the
            // single number 17 and not as a list of names.
            Assert.Equal("{\"items\":17}", Json(new ToolbarSettings { Items = ToolbarItems.Print | ToolbarItems.Export }));
            // The operator converter writes EndsWith in lower case, while the Orientation
            // converter keeps the enum's own name.
            Assert.Equal("{\"field\":\"Name\",\"operator\":\"endswith\"}", Json(new FilteredColumn { Field = "Name", Operator = FilterOperatorType.EndsWith }));
            // The data source's value is written as given, so the anonymous object's member keeps
            // its own casing A.
            Assert.Equal("{\"name\":\"ds\",\"value\":[{\"A\":1}]}", Json(new ReportDataSource("ds", new[] { new { A = 1 } })));
        }

        [Fact]
        public void NestedObjectsListsAndDictionariesAreWritten()
        {
            var model = new ReportViewerProperties
            {
                Parameters = new List<ReportParameter> { new ReportParameter { Name = "Country", Values = new List<string> { "France" } } },
                PageSettings = new PageSettings { Margins = new Margins { Top = 2 } }
            };
            // Top is written as 2.0, a double, and every other setting left at its default is
            // still omitted at each level of nesting.
            Assert.Equal("{\"parameters\":[{\"name\":\"Country\",\"values\":[\"France\"]}],\"pageSettings\":{\"margins\":{\"top\":2.0}}}", Json(model));

            // EnableAjaxCache set to true does not appear in the expected JSON, so it is left out
            // as a default. The header dictionary filled through the builder comes out as an array
            // holding one object.
            var dataManager = new DataSourceBuilder(new DataSource { EnableAjaxCache = true }).Headers(headers => headers.Add("Authorization", "token"));
            Assert.Equal("{\"headers\":[{\"Authorization\":\"token\"}]}", Json(dataManager.dataSource));
        }

        [Fact]
        public void DesignerExtensionsAddedThroughTheBuildersAreWritten()
        {
            var model = new ReportDesignerProperties();
            // The builder writes straight into model, which is why model is serialized and not the
            // builder. In each callback, Name, ClassName or Category set the fields of a pending
            // module, and Add appends that module to the list.
            new ReportDesignerPropertiesBuilder(new ReportDesigner("designer", model))
                .ReportDataExtensions(extensions => { extensions.Name("CustomTable").ClassName("CustomTable, Designer"); extensions.Add(); })
                .ReportItemExtensions(extensions => { extensions.Name("Slicer").Category("Data"); extensions.Add(); });
            Assert.Equal("{\"reportItemExtensions\":[{\"name\":\"Slicer\",\"category\":\"Data\"}],"
                + "\"reportDataExtensions\":[{\"name\":\"CustomTable\",\"className\":\"CustomTable, Designer\"}]}", Json(model));

            var listed = new ReportDesignerProperties();
            new ReportDesignerPropertiesBuilder(new ReportDesigner("designer", listed))
                .ReportDataExtensions(new List<Models.ReportDesigner.ReportDataExtensionsModule> { new Models.ReportDesigner.ReportDataExtensionsModule { Name = "CustomTable", ClassName = "CustomTable, Designer" } })
                .ReportItemExtensions(new List<Models.ReportDesigner.ReportItemExtensionsModule> { new Models.ReportDesigner.ReportItemExtensionsModule { Name = "Slicer", Category = "Data" } });
            // The list overloads must give the same JSON as the callbacks above, field for field
            // and in the same order.
            Assert.Equal(Json(model), Json(listed));
        }
    }
}

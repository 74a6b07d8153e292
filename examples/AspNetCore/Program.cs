// Example host of the 002 tag helpers and builders: "/" renders the controls with tags, "/Builders" with ReportingControls.
var builder = WebApplication.CreateBuilder(args);
builder.Services.AddRazorPages();

var app = builder.Build();
app.MapRazorPages();
app.Run();

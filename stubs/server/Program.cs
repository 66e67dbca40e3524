// The small working replacement of the app's web service (androidActivate.asmx), run on this machine.
using ActivateServer;
using SoapCore;

// Content root beside the dll, so appsettings.json and seed.json are found from any working directory.
var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
builder.Services.AddSoapCore();
builder.Services.AddSingleton(sp => Store.Load(Path.Combine(AppContext.BaseDirectory, builder.Configuration["SeedFile"] ?? "seed.json")));
builder.Services.AddSingleton<ActivateService>();

var app = builder.Build();
((IApplicationBuilder)app).UseSoapEndpoint<ActivateService>(o =>
{
    o.Path = "/androidActivate.asmx";
    o.EncoderOptions = new[] { new SoapEncoderOptions() };
    o.SoapSerializer = SoapSerializer.XmlSerializer;
});
app.Services.GetRequiredService<Store>(); // load the seed at start, not at the first call
app.Run();

// Stand-in for the RazorEngine library (Engine.Razor.RunCompile), which is not served for .NET Framework 4.8: the
// members the callers use, handing the compiling and rendering of the template on to RazorLight, which caches the
// compiled template under its name as RazorEngine does.
using System;
using RazorEngine.Templating;
using RazorLight;

namespace RazorEngine
{
    public static class Engine
    {
        private static readonly IRazorEngineService _razor = new RazorEngineService();

        public static IRazorEngineService Razor
        {
            get { return _razor; }
        }
    }
}

namespace RazorEngine.Templating
{
    public interface IRazorEngineService
    {
        string RunCompile(string templateSource, string name, Type modelType = null, object model = null);
    }

    public class RazorEngineService : IRazorEngineService
    {
        private static readonly RazorLightEngine _engine = new RazorLightEngineBuilder().SetOperatingAssembly(typeof(RazorEngineService).Assembly).UseMemoryCachingProvider().Build();

        public string RunCompile(string templateSource, string name, Type modelType = null, object model = null)
        {
            return _engine.CompileRenderStringAsync(name, templateSource ?? string.Empty, model).GetAwaiter().GetResult();
        }
    }
}

using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class DebugProbe : TestHost
{
    readonly ITestOutputHelper o; public DebugProbe(ITestOutputHelper o) { this.o = o; }
    [Fact] public void P()
    {
        PageHost.StartAR();
        var t = PageHost.Target("new_daxiang");
        foreach (var r in PageHost.Model(t).GetComponentsInChildren<Renderer>(true)) o.WriteLine(r.name + " " + r.sharedMaterial.shader.name + " " + r.sharedMaterial.name);
        var h = PageHost.Build("new_hema"); Host.Run(1f);
        foreach (var l in Host.Logs) o.WriteLine("LOG " + l);
        foreach (var e in Host.Exceptions) o.WriteLine("EXC " + e);
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class GameTests
{
    readonly ITestOutputHelper o;
    public GameTests(ITestOutputHelper o) { this.o = o; }

    [Fact]
    public void Explore()
    {
        Harness h = new Harness();
        h.Register("Ann");
        h.Do("tap GenericPopup/Ok", "tap Menu/NewGame", "tap CreateGame/GameType", "tap CreateGame/GameTypePopup/Type1",
            "pick CreateGame/BoardType 1", "tap CreateGame/Create");
        o.WriteLine(h.Show());
        h.Do("tap SoloGamePopup/Ok");
        o.WriteLine(h.Show());
        h.Do("tap Menu/Games/Content/Game0");
        o.WriteLine(h.Show());
        h.NoErrors();
    }
}

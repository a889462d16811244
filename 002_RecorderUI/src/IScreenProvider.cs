using System.Collections.Generic;

namespace RecorderUI;

public interface IScreenProvider
{
    List<ScreenInfo> AllScreens { get; }
}

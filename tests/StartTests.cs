using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TitleOpensTheMapAfterPlay()
	{
		Play.Start("MenuMain");
		Play.Do("wait 3");
		Play.Do("tap btn_play_up.png");
		Play.Do("wait 2");
		Assert.Equal("MenuMap", Application.loadedLevelName);
		Assert.True(Play.Shown("level_1_open.png"));
	}
}

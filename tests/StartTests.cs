using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FreshSaveStartsInTheOpening()
	{
		using (Play p = new Play())
		{
			p.Run("wait 300");
			p.Clean();
			Assert.Equal(Data.eOPENING.START, p.d.opening);
			Assert.NotNull(GameObject.Find("Title(Clone)"));
		}
	}

	[Fact]
	public void ProgressIsReadBackAfterARestart()
	{
		Play p = new Play();
		p.Run("wait 10");
		p.d.AddHappyPoint(25);
		p.d.SetOpening(Data.eOPENING.AFTER_HAPPY);
		p.d.Save();
		p = p.Restart();
		using (p)
		{
			Assert.Equal(25, p.d.happy_point);
			Assert.Equal(Data.eOPENING.AFTER_HAPPY, p.d.opening);
		}
	}
}

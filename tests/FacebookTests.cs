/*
 * Checks that FBController is the singleton instance after the Main scene loads, that login calls
 * leave CheckFbLogin false, and the picture path GetPictureURL builds from a user id and a width.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class FacebookTests : GameTest
{
    [Fact]
    public void TheHelperBuildsThePictureAddressAndLoginStaysOff()
    {
        FBController fb = Create<FBController>();
        SceneManager.LoadScene("Main");
        Assert.True(fb != null);
        Assert.Same(fb, Singleton<FBController>.Instance);

        FBController.fbLogin();
        fb.FBlogin();
        Assert.False(FBController.CheckFbLogin);
        Assert.Equal("/42/picture?g&width=50&redirect=false", FBController.GetPictureURL("42", 50));
    }
}

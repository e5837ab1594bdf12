// Jobs J17-J18: camera and character, pets walking, speech bubbles, camera mode, played through host/'s scenes.
using System.Linq;
using UnityEngine;
using Xunit;

public class CameraTests
{
    // J17: a tap on the ground walks the character there, a bubble speaks, a drag pans within the limits, a pinch zooms.
    [Fact]
    public void TapWalksDragPansPinchZoomsBubbleSpeaks()
    {
        Play.NewGame();
        var player = GameManager.Instance.playerChar;
        RaycastHit ground;
        Assert.True(Physics.Raycast(GameManager.Instance.mainCamera.ScreenPointToRay(new Vector3(700f, 300f, 0f)), out ground, float.MaxValue, player.moveAreaMaks));
        Host.Do("tap 700 300");
        Play.Until(() => Flat(player.transform.position - ground.point) < 0.01f, 10f);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "ClickEffect(Clone)" && t.position == ground.point);

        var bubble = player.GetComponentInChildren<DialogueCharacter>();
        Play.Until(() => bubble.GetComponent<CanvasGroup>().alpha == 1f, 15f);
        Assert.Contains(bubble.dialogueText.text, GameDataBase.Instance.Data.DialogueDB[bubble.currentUID]);

        var cam = CameraHandler.Instance;
        float x = cam.movePos.position.x;
        Host.Do("drag 700 320 400 320");
        Assert.InRange(cam.movePos.position.x - x, 4.5f, 5.5f);
        Host.Do("drag 1100 320 0 320");
        Assert.Equal(cam.LimitPosList[cam.currentPos].BoundsX[1], cam.movePos.position.x);
        Host.Wait(1f);
        Assert.Equal(cam.movePos.position.x, cam.transform.position.x, 1);

        float size = GameManager.Instance.mainCamera.orthographicSize;
        Host.Do("pinch 568 320 100 500");
        Host.Wait(1f);
        Assert.InRange(GameManager.Instance.mainCamera.orthographicSize, cam.minZoomScale, size - 1f);
        Host.Do("pinch 568 320 600 50");
        Host.Do("pinch 568 320 600 50");
        Host.Wait(1f);
        Assert.Equal(cam.maxZoomScale, GameManager.Instance.mainCamera.orthographicSize, 2);
    }

    // J18 (and J17's look-at): a held pet plays its reaction; the camera button opens camera mode, where a tap on the pet
    // turns the camera to it; capture previews, save writes the picture, share shares it, close hides the preview, then leaves.
    [Fact]
    public void CameraModeCapturesSavesSharesAndCloses()
    {
        string data = Play.NewGame();
        var pet = BuyPuppy();
        Play.Until(() => pet.nav.remainingDistance <= 0.1f, 5f);
        var held = GameManager.Instance.mainCamera.WorldToScreenPoint(pet.charCol.transform.position);
        Host.Do("hold " + held.x + " " + held.y + " 0.3");
        Assert.False(pet.isMoveEnable);
        Play.Until(() => pet.isMoveEnable, 3f);

        var cam = CameraHandler.Instance;
        var panel = GameManager.Instance.screenShotImage;
        Host.Do("click CamButton");
        Host.Wait(0.5f);
        Assert.True(GameManager.Instance.isScreenMode);
        Assert.True(cam.LookAtrotateMode);
        Assert.True(panel.gameObject.activeInHierarchy);
        // The menus are away, and the preview's buttons wait for a capture.
        Assert.StartsWith("no button", Host.Do("click OpenOptionButton"));
        Assert.StartsWith("no button", Host.Do("click DownloadButton"));
        var at = GameManager.Instance.mainCamera.WorldToScreenPoint(pet.charCol.transform.position);
        Host.Do("tap " + at.x + " " + at.y);
        Assert.Same(pet.charCol.transform, cam.lookAtTarget);

        Host.Do("click ScreenShotButton");
        Host.Wait(0.5f);
        Assert.True(panel.IsOpenScreenShot);
        Assert.NotNull(panel.screenImage.sprite);
        Host.Do("click DownloadButton");
        var file = System.IO.Path.Combine(data, "Gallery", "CakeTown", "ScreenShot_1.png");
        Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, System.IO.File.ReadAllBytes(file).Take(4));
        Assert.Contains(Assets.SimpleLocalization.LocalizationManager.Localize("Pop_ScreenShot"), Host.Screen());
        Host.Do("click ShareButton");
        Assert.Equal("케이크 타운 이미지", NatShareU.NatShare.Shared.Last());

        Host.Do("click CloseCamButton");
        Host.Wait(0.5f);
        Assert.False(panel.IsOpenScreenShot);
        Assert.True(GameManager.Instance.isScreenMode);
        Host.Do("click CloseCamButton");
        Host.Wait(0.5f);
        Assert.False(GameManager.Instance.isScreenMode);
        Assert.False(cam.LookAtrotateMode);
        Assert.False(panel.gameObject.activeInHierarchy);
    }

    // J18: a capture's texture is destroyed when the next capture replaces it and when camera mode closes (each stayed in
    // memory until the panel itself went).
    [Fact]
    public void CapturesAreFreedOnRecaptureAndClose()
    {
        Play.NewGame();
        var panel = GameManager.Instance.screenShotImage;
        Host.Do("click CamButton");
        Host.Wait(0.5f);
        Host.Do("click ScreenShotButton");
        Host.Wait(0.5f);
        var first = panel.screenImage.sprite.texture;
        Host.Do("click CloseCamButton");
        Host.Wait(0.5f);
        Host.Do("click ScreenShotButton");
        Host.Wait(0.5f);
        var second = panel.screenImage.sprite.texture;
        Assert.True(first == null && second != null);
        Host.Do("click CloseCamButton");
        Host.Wait(0.5f);
        Host.Do("click CloseCamButton");
        Host.Wait(0.5f);
        Assert.True(second == null);
    }

    // Once camera mode has opened, the game is no longer busy: the panels open again after it (nothing cleared the busy
    // flag the camera button set, so every panel button refused).
    [Fact]
    public void AfterCameraModeThePanelsOpen()
    {
        Play.NewGame();
        Host.Do("click CamButton");
        Host.Wait(0.5f);
        Host.Do("click CloseCamButton");
        Host.Wait(0.5f);
        Host.Do("click OpenOptionButton");
        Host.Wait(0.5f);
        Assert.True(Host.Find<UIOptionManager>("OptionPanel").gameObject.activeInHierarchy);
    }

    // The first pet, bought in the pet shop as a player would, once it has appeared.
    static NavCharacter BuyPuppy()
    {
        PlayerDataManager.Instance.PlayerAddMoney("1000");
        Host.Do("click ActiveBaseMenuButton");
        Host.Wait(0.5f);
        Host.Do("click PetTab");
        Host.Wait(0.5f);
        GameManager.Instance.petShopItemList.First(p => p.PetUID == 1).buyButton.Click();
        Host.Do("click ActiveBaseMenuButton");
        Play.Until(() => Host.Find<NavCharacter>("Pet_1") != null && !CameraHandler.Instance.targetMove, 5f);
        Host.Wait(0.5f);
        return Host.Find<NavCharacter>("Pet_1");
    }

    // After a drag, the camera loop sees the release: a tap then walks the character and a pinch zooms (the loop ran 7 times a
    // second, missed the one-frame press and release, jumped on the drag's start and stayed "scrolling").
    [Fact]
    public void AfterADragATapWalksAndAPinchZooms()
    {
        Play.NewGame();
        var cam = CameraHandler.Instance;
        var player = GameManager.Instance.playerChar;
        float x = cam.movePos.position.x;
        Host.Do("drag 600 320 500 320");
        Assert.InRange(cam.movePos.position.x - x, 1.5f, 1.8f);
        Host.Wait(1f);
        RaycastHit ground;
        Assert.True(Physics.Raycast(GameManager.Instance.mainCamera.ScreenPointToRay(new Vector3(500f, 300f, 0f)), out ground, float.MaxValue, player.moveAreaMaks));
        Host.Do("tap 500 300");
        Play.Until(() => Flat(player.transform.position - ground.point) < 0.01f, 10f);
        Host.Do("drag 600 320 500 320");
        float size = GameManager.Instance.mainCamera.orthographicSize;
        Host.Do("pinch 568 320 100 500");
        Host.Wait(1f);
        Assert.True(GameManager.Instance.mainCamera.orthographicSize < size - 1f);
    }

    // Every line of the character's dialogue comes up in time (the draw left out the last line).
    [Fact]
    public void EveryDialogueLineIsSpoken()
    {
        Play.NewGame();
        var bubble = GameManager.Instance.playerChar.GetComponentInChildren<DialogueCharacter>();
        // Quicker bubbles (inspector values), some 40 in a minute.
        bubble.dialogueMinDelay = 0.1f;
        bubble.dialogueMaxDelay = 0.2f;
        bubble.visibleTime = 0.5f;
        var seen = new System.Collections.Generic.HashSet<string>();
        for (float t = 0; t < 60f; t += Host.FrameTime) {
            Host.Frame();
            seen.Add(bubble.dialogueText.text);
        }
        Assert.Subset(seen, new System.Collections.Generic.HashSet<string>(GameDataBase.Instance.Data.DialogueDB[bubble.currentUID]));
    }

    // Edit mode with a building picked: the pointer held at the right edge pans sideways and keeps the camera's height.
    [Fact]
    public void EdgePanInEditModeKeepsTheHeight()
    {
        Play.NewGame();
        Host.Do("drag 700 320 400 320");
        GameManager.Instance.MainCakeLevelUpDebug(1);
        Host.Wait(2f);
        Host.Do("hold 461 363 1");
        Host.Wait(1f);
        Host.Do("click EditModeButton");
        var cam = CameraHandler.Instance;
        float y = cam.movePos.position.y;
        Host.Do("hold 1130 320 1");
        Assert.Equal(y, cam.movePos.position.y, 2);
    }

    // A one-line dialogue is said again and again (the draw waited for another line forever).
    [Fact]
    public void OneLineDialogueIsSaidAgain()
    {
        Play.NewGame();
        var bubble = GameManager.Instance.playerChar.GetComponentInChildren<DialogueCharacter>();
        GameDataBase.Instance.Data.DialogueDB[bubble.currentUID].RemoveRange(1, 4);
        bubble.dialogueMaxDelay = bubble.visibleTime = 1f;
        var cg = bubble.GetComponent<CanvasGroup>();
        int shown = 0;
        for (float t = 0; t < 30f; t += Host.FrameTime) {
            bool was = cg.alpha == 1f;
            Host.Frame();
            if (!was && cg.alpha == 1f) shown++;
        }
        Assert.True(shown > 2);
    }

    static float Flat(Vector3 v)
    {
        return new Vector2(v.x, v.z).magnitude;
    }
}

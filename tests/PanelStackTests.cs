/*
 * Exercises the panel stack on a freshly initialized canvas. Each test builds the canvas through
 * Canvas, opens panels by their Panels entries, and steps the StandIn clock so transitions settle.
 * It then checks visibility by panel name, covering returning to a stacked panel, opening without
 * stacking, closing all but UI panels, and an alert whose button works repeatedly.
 */
using System;
using System.IO;
using FenleLio.UI;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PanelStackTests
    {
        /// <summary>
        /// Points game data at a temp folder and resets StandIn before anything starts, so every
        /// test begins from the same state; the closing 0.1 s step lets the canvas finish setting
        /// up before panels open.
        /// </summary>
        static CanvasController Canvas()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-test-panels"));
            StandIn.Reset();
            // As PlayFabHandler.Awake and PreloaderScene.Awake bring them up.
            FenleLio.Singletons.SingletonCreate<FenleLio.Audio.SoundManager>.Instance.Initialize();
            CanvasController canvas = CanvasController.Instance;
            canvas.Initialize();
            StandIn.Step(0.1f);
            return canvas;
        }

        [Fact]
        public void AWindowOverAWindowReturnsToThePreviousOne()
        {
            CanvasController canvas = Canvas();
            CanvasController.OpenPanel(Panels.Menu.NoConnection);
            // Opening a second panel through OpenPanel hides the first and remembers it, which
            // ReturnToPreviousPanel later brings back.
            CanvasController.OpenPanel(Panels.Menu.UpdateNeeded);
            StandIn.Step(0.1f);
            Assert.False(canvas.IsPanelActive("Menu_NoConnection"));
            Assert.True(canvas.IsPanelActive("Menu_UpdateNeeded"));
            CanvasController.ReturnToPreviousPanel();
            StandIn.Step(0.1f);
            Assert.True(canvas.IsPanelActive("Menu_NoConnection"));
            Assert.False(canvas.IsPanelActive("Menu_UpdateNeeded"));
        }
    
        [Fact]
        public void AWindowOpenedWithoutStackingLeavesNothingToReturnTo()
        {
            CanvasController canvas = Canvas();
            CanvasController.OpenPanel(Panels.Menu.NoConnection);
            // The false argument opens UpdateNeeded without stacking it; it is active at once,
            // before any step, and returning afterwards leaves neither panel open.
            CanvasController.ForceOpenPanel(Panels.Menu.UpdateNeeded, null, false);
            Assert.True(canvas.IsPanelActive("Menu_UpdateNeeded"));
            CanvasController.ReturnToPreviousPanel();
            StandIn.Step(0.1f);
            Assert.False(canvas.IsPanelActive("Menu_UpdateNeeded"));
            Assert.False(canvas.IsPanelActive("Menu_NoConnection"));
        }

        [Fact]
        public void ClosingAllNonUIPanelsKeepsTheUIOnes()
        {
            CanvasController canvas = Canvas();
            CanvasController.OpenPanel(Panels.Menu.TopBar);
            CanvasController.OpenPanel(Panels.Menu.NoConnection);
            CanvasController.OpenPanel(Panels.Alert.Generic);
            StandIn.Step(0.1f);
            // TopBar is expected to survive this call while the menu panel and the alert close.
            CanvasController.CloseAllNonUIPanels();
            StandIn.Step(0.1f);
            Assert.True(canvas.IsPanelActive("Menu_TopBar"));
            Assert.False(canvas.IsPanelActive("Menu_NoConnection"));
            Assert.False(canvas.IsPanelActive("Alert_Generic"));
        }

        [Fact]
        public void AnAlertThatStaysOpenTakesItsButtonAgain()
        {
            CanvasController canvas = Canvas();
            int oks = 0;
            // Each click increments oks; two clicks must give 2 and leave the alert open, so its
            // button stays live after being pressed.
            UI_Alert_Generic.Open(UI_Alert_Generic.Alert1Button.NoVideoes, () => oks++, true, false);
            StandIn.Step(0.1f);
            UI_Alert_Generic alert = CanvasController.GetPanel<UI_Alert_Generic>();
            alert.okButton.onClick.Invoke();
            alert.okButton.onClick.Invoke();
            Assert.Equal(2, oks);
            Assert.True(canvas.IsPanelActive("Alert_Generic"));
        }
    }
}

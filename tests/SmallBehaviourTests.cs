// The small behaviours.
using System.Collections.Generic;
using System.Threading;
using EvriDor.Tools;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using welvabex;
using Xunit;

namespace Tests
{
    public class SmallBehaviourTests : Stage
    {
        [Fact]
        public void ParticleObjectIsDestroyedOnceItsSystemIsNoLongerAlive()
        {
            // The system keeps its object for 60 frames while it plays; one frame after Stop the
            // object is destroyed, which Unity's overloaded == reports as null.
            var particles = Make<ParticleSystem>();
            particles.gameObject.AddComponent<ParticalesCtrl>();
            Frames(60);
            Assert.True(particles != null);
            particles.Stop();
            Frames(1);
            Assert.True(particles == null);
        }

        [Fact]
        public void ScorePopUpGrowsRisesAndIsGoneHalfASecondAfterStart()
        {
            var pop = Make<scoreTxtCtrl>();
            // After four 0.1 s frames the pop-up has scale 1.2 and y 260; it still exists at 0.5 s
            // and is gone by 0.7 s.
            Frames(4, 0.1f);
            Assert.Equal(new Vector3(1.2f, 1.2f, 0), pop.transform.localScale);
            Assert.Equal(260f, pop.transform.position.y, 2);
            Frames(1, 0.1f);
            Assert.True(pop != null);
            Frames(2, 0.1f);
            Assert.True(pop == null);
        }

        [Fact]
        public void RecycleTriggerHidesWhatLeavesIt()
        {
            var trigger = Make<RecycleTrigger>();
            var leaving = Make<Collider>("Layer");
            // SendMessage calls OnTriggerExit directly with the leaving collider, whose object is
            // then hidden.
            trigger.gameObject.SendMessage("OnTriggerExit", leaving);
            Assert.False(leaving.gameObject.activeSelf);
        }

        [Fact]
        public void ExplosionHidesItselfEightTenthsOfASecondAfterEachShow()
        {
            var blast = Make<ExpBigCol>();
            // Two shows check that the timer restarts on each activation: active at 0.7 s, hidden
            // by 0.9 s.
            for (int show = 0; show < 2; show++)
            {
                blast.gameObject.SetActive(true);
                Frames(7, 0.1f);
                Assert.True(blast.gameObject.activeSelf);
                Frames(2, 0.1f);
                Assert.False(blast.gameObject.activeSelf);
            }
        }

        [Fact]
        public void MatchParticlePlaysWhenSpawnedAndDespawnsToItsPoolAfterItsDuration()
        {
            var pool = new GameObject("Particles").AddComponent<SpawnPool>();
            var match = new GameObject("Match");
            // The object stays inactive while the controller gets its particle system; the system
            // is then stopped so only the spawn can restart it.
            match.SetActive(false);
            var ctrl = match.AddComponent<MatchParticleCtrl>();
            ctrl.particle = match.AddComponent<ParticleSystem>();
            match.SetActive(true);
            Frames(1);
            ctrl.particle.Stop();

            match.SendMessage("OnSpawned"); // from the pool
            Assert.True(ctrl.particle.IsAlive());
            // Still active after 4 s, despawned by 6 s: hidden, back under the pool named
            // Particles and no longer playing.
            Frames(4, 1f);
            Assert.True(match.activeSelf);
            Frames(2, 1f);
            Assert.False(match.activeSelf);
            Assert.Same(pool.transform, match.transform.parent);
            Assert.False(ctrl.particle.IsAlive());
        }

        [Fact]
        public void FpsDisplayShowsTheSmoothedRateEveryTenthOfAScaledSecond()
        {
            var fps = Make<FPSDisplay>();
            fps.fpsDisplay = fps.gameObject.AddComponent<Text>();
            // Two hundred 0.02 s frames show a rate of 50, compared in whole units; with timeScale
            // 0 the text stays, so the tenth-second interval runs on scaled time, and 0.2 s after
            // scaling resumes at 0.01 s frames the rate shown has changed.
            Frames(200, 0.02f);
            Assert.StartsWith("FPS: ", fps.fpsDisplay.text);
            Assert.Equal(50f, float.Parse(fps.fpsDisplay.text.Substring(5)), 0);
            string shown = fps.fpsDisplay.text;
            Time.timeScale = 0f;
            Frames(100, 0.01f);
            Assert.Equal(shown, fps.fpsDisplay.text);
            Time.timeScale = 1f;
            Frames(20, 0.01f);
            Assert.NotEqual(shown, fps.fpsDisplay.text);
        }

        [Fact]
        public void DebugTextSubmitsFakeScoreAndDiamondsPaintsABackgroundAndPlaysAtAPitch()
        {
            var palette = new ColorData(new Color[0], 1) { bgTopColor = new Color(1, 0, 0), bgBottomColor = new Color(0, 1, 0) };
            Make<DataSetter>().colorDataList = new List<ColorData> { palette };
            var debug = Make<DebugText>();
            debug.txtGPDiamondCount = Make<Text>("Diamonds");
            debug.debugImage = Make<Image>("Test");
            debug.debugImage.material = new Material();
            debug.testSource = Make<AudioSource>();
            debug.pitchPower = -1f;
            Frames(1);

            debug.SubmitFakeInfiniteHighScore();
            // Polls up to 400 times, 5 ms apart, for the background submit of the score 100 to
            // land.
            for (int i = 0; i < 400 && GameRank.getSelfRankScore(Tools.mode_id, "all") != "100"; i++) Thread.Sleep(5);
            Assert.Equal("100", GameRank.getSelfRankScore(Tools.mode_id, "all"));

            // Diamonds add up, 25 + 5 = 30, and the count text follows.
            debug.SubmitFakeDiamondNum(25);
            debug.SubmitFakeDiamondNum(5);
            Assert.Equal(30, GameRank.getSelfGoods(Tools.mode_id, 1001, 0));
            Assert.Equal("30", debug.txtGPDiamondCount.text);

            debug.SetBgColor();
            // SetBgColor copies the palette's top and bottom colours to the material's front
            // colours.
            Assert.Equal(palette.bgTopColor, debug.debugImage.material.GetColor("_FrontTopColor"));
            Assert.Equal(palette.bgBottomColor, debug.debugImage.material.GetColor("_FrontBottomColor"));

            debug.PlayTestSfx();
            // A pitchPower of -1 plays at pitch 0.5.
            Assert.Equal(0.5f, debug.testSource.pitch);
        }
    }
}

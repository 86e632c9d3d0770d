/*
 * Puts image effects, a debug manager and a text corrector on bare objects, runs engine frames,
 * and checks what reached the Graphics recorder or the scene. Effect objects are created inactive,
 * so every field is set before their enable and start code runs; Start then activates them and
 * advances one frame. Static switches such as SystemInfo.supportsImageEffects and Constants.DEBUG
 * are put back in finally blocks, because all tests share the engine's static state.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The image effects on a camera render, DebugYoonManager and TextCorrectorapFont.</summary>
    public class EffectsTests : GameTest
    {
        /// <summary>
        /// Returns an effect on a fresh, inactive camera; when no shader is passed, a new default
        /// Shader is assigned, so the effect always has one unless a test removes it.
        /// </summary>
        static T Effect<T>(Shader shader = null) where T : ImageEffectBase
        {
            GameObject go = new GameObject("Camera");
            go.SetActive(false);
            go.AddComponent<Camera>();
            T effect = go.AddComponent<T>();
            effect.shader = shader ?? new Shader();
            return effect;
        }

        /// <summary>
        /// Activates the object and runs one frame, so the enable and start code run once with the
        /// fields already set.
        /// </summary>
        static void Start(Component c)
        {
            c.gameObject.SetActive(true);
            EngineHost.Frame();
        }

        [Fact]
        public void CameraRenderBlitsEachEffectToTheScreenWithItsValues()
        {
            Texture ramp = new Texture2D(256, 1);
            var colors = Effect<ColorCorrectionEffect>();
            colors.textureRamp = ramp;
            var gray = Effect<GrayscaleEffect>();
            gray.textureRamp = ramp;
            gray.rampOffset = -0.1f;
            var edges = Effect<EdgeDetectEffect>();
            edges.threshold = 0.5f;
            Start(colors); Start(gray); Start(edges);

            // Rendering must blit from a render texture to null, which is the screen, using the
            // effect's own shader and ramp texture.
            colors.GetComponent<Camera>().Render();
            Assert.Same(ramp, Graphics.lastMaterial.GetTexture("_RampTex"));
            Assert.Same(colors.shader, Graphics.lastMaterial.shader);
            Assert.IsType<RenderTexture>(Graphics.lastSource);
            Assert.Null(Graphics.lastDestination);

            gray.GetComponent<Camera>().Render();
            Assert.Same(ramp, Graphics.lastMaterial.GetTexture("_RampTex"));
            Assert.Equal(-0.1f, Graphics.lastMaterial.GetFloat("_RampOffset"));

            edges.GetComponent<Camera>().Render();
            // A threshold of 0.5 must reach the material as 0.25, compared to five decimal places.
            Assert.Equal(0.25f, Graphics.lastMaterial.GetFloat("_Treshold"), 5);
        }

        /// <summary>
        /// Each row turns off exactly one of image effect support, the shader and shader support;
        /// any one of them alone must disable the effect.
        /// </summary>
        [Theory]
        [InlineData(false, true, true)]
        [InlineData(true, false, true)]
        [InlineData(true, true, false)]
        public void EffectSwitchesOffWithoutSupportOrShader(bool imageEffects, bool hasShader, bool shaderSupported)
        {
            var edges = Effect<EdgeDetectEffect>(new Shader { isSupported = shaderSupported });
            if (!hasShader) edges.shader = null;
            SystemInfo.supportsImageEffects = imageEffects;
            try
            {
                Start(edges);
                Material before = Graphics.lastMaterial;
                edges.GetComponent<Camera>().Render();
                Assert.False(edges.enabled);
                // The recorder's last material is unchanged, so no blit took place.
                Assert.Same(before, Graphics.lastMaterial);
            }
            finally { SystemInfo.supportsImageEffects = true; }
        }

        [Fact]
        public void MaterialIsMadeOnceAndDestroyedOnDisable()
        {
            var edges = Effect<EdgeDetectEffect>();
            Start(edges);
            Camera cam = edges.GetComponent<Camera>();
            Assert.True(edges.enabled);

            cam.Render();
            Material first = Graphics.lastMaterial;
            // The material is hidden and is not saved with the scene.
            Assert.Equal(HideFlags.HideAndDontSave, first.hideFlags);
            cam.Render();
            Assert.Same(first, Graphics.lastMaterial);

            edges.enabled = false;
            // Unity's overloaded == reports a destroyed object as null, so this checks that
            // disabling the effect destroyed its material.
            Assert.True(first == null);
            edges.enabled = true;
            cam.Render();
            // After re-enabling, the next render makes a new material.
            Assert.NotSame(first, Graphics.lastMaterial);
            Assert.True(Graphics.lastMaterial != null);
        }

        [Fact]
        public void DebugObjectIsKeptOnlyInDebug()
        {
            GameObject released = new GameObject("DebugYoon");
            new GameObject("child").transform.parent = released.transform;
            released.AddComponent<DebugYoonManager>();
            EngineHost.Frame();
            // Without DEBUG, one frame removes both the object and its child.
            Assert.True(released == null);
            Assert.Null(GameObject.Find("child"));

            // The flag is saved and restored in finally, so later tests see its old value.
            bool debug = Constants.DEBUG;
            Constants.DEBUG = true;
            try
            {
                GameObject kept = new GameObject("DebugYoon");
                kept.AddComponent<DebugYoonManager>();
                EngineHost.Frame();
                Assert.True(kept != null);
            }
            finally { Constants.DEBUG = debug; }
        }

        class EnableCounter : MonoBehaviour
        {
            public int enables;
            void OnEnable() { enables++; }
        }

        [Fact]
        public void TextObjectIsToggledOncePerEnable()
        {
            GameObject holder = new GameObject("TextCorrector");
            holder.SetActive(false);
            var corrector = holder.AddComponent<TextCorrectorapFont>();
            var text = new GameObject("text").AddComponent<EnableCounter>();
            // The private go field is set by reflection while the holder is inactive, so the
            // corrector already has it on its first enable.
            typeof(TextCorrectorapFont).GetField("go", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(corrector, text.gameObject);
            holder.SetActive(true);

            EngineHost.Run(0.2f);
            // AddComponent on an active object already counted one enable; the corrector's single
            // off-and-on toggle adds the second, and the object ends up active.
            Assert.Equal(2, text.enables);
            Assert.True(text.gameObject.activeSelf);

            corrector.enabled = false;
            corrector.enabled = true;
            EngineHost.Run(0.2f);
            // Disabling and then enabling the corrector causes exactly one more toggle.
            Assert.Equal(3, text.enables);
        }
    }
}

/*
 * Checks that CombineChildren merges its children's meshes into objects under the root, and that
 * EnemyRagdollController sets up, switches, pushes and resets an enemy's body parts. Part and
 * Triangle build small meshes with known vertices, so the combined result can be compared vertex
 * by vertex. Ragdoll builds an inactive enemy with one rigidbody part per name, adds the
 * controller, then activates the enemy, so the controller's start code sees every part. Each
 * Rigidbody records the last force and torque applied to it, which the push test reads.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>CombineChildren and EnemyRagdollController.</summary>
    public class MeshRagdollTests : GameTest
    {
        /// <summary>
        /// Adds a child whose filter and renderer share the given mesh and materials; the mesh may
        /// be null.
        /// </summary>
        static MeshRenderer Part(string name, Transform parent, Mesh mesh, params Material[] materials)
        {
            GameObject go = new GameObject(name);
            go.transform.parent = parent;
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            MeshRenderer r = go.AddComponent<MeshRenderer>();
            r.sharedMaterials = materials;
            return r;
        }

        /// <summary>
        /// Right triangle with vertices (0,0,0), (1,0,0) and (0,1,0), wound as one triangle.
        /// </summary>
        static Mesh Triangle()
        {
            return new Mesh { vertices = new[] { Vector3.zero, Vector3.right, new Vector3(0, 1, 0) }, triangles = new[] { 0, 1, 2 } };
        }

        [Fact]
        public void StartCombinesOneMaterialIntoTheRootInItsSpace()
        {
            Material stone = new Material(new Shader());
            GameObject root = new GameObject("Walls");
            root.transform.position = new Vector3(10, 0, 0);
            root.transform.localScale = new Vector3(3, 3, 3);
            MeshRenderer a = Part("a", root.transform, Triangle(), stone);
            a.transform.localPosition = new Vector3(1, 0, 0);
            a.transform.localScale = new Vector3(2, 2, 2);
            MeshRenderer b = Part("b", a.transform, Triangle(), stone);
            b.transform.localPosition = new Vector3(0, 1, 0);
            b.transform.localScale = Vector3.one;
            root.AddComponent<CombineChildren>();
            // One frame runs CombineChildren's start.
            EngineHost.Frame();

            Mesh combined = root.GetComponent<MeshFilter>().sharedMesh;
            // The vertices are in the root's local space, so the root's position and scale do not
            // show. Part a sits at (1,0,0) with scale 2, giving (1,0,0), (3,0,0) and (1,2,0). Part
            // b, a's child at (0,1,0), lands at (1,2,0) after a's scale of 2, giving (1,2,0),
            // (3,2,0) and (1,4,0).
            Vector3[] expected = { new Vector3(1, 0, 0), new Vector3(3, 0, 0), new Vector3(1, 2, 0), new Vector3(1, 2, 0), new Vector3(3, 2, 0), new Vector3(1, 4, 0) };
            Assert.Equal(expected.Length, combined.vertexCount);
            Assert.All(expected.Zip(combined.vertices), p => Assert.True((p.First - p.Second).magnitude < 1e-4f, p.Second.ToString()));
            Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, combined.triangles);
            // With a single material the root takes the mesh and renderer itself, and the parts'
            // renderers are turned off; the one remaining child is a, which still holds b.
            Assert.Same(stone, root.GetComponent<Renderer>().sharedMaterial);
            Assert.True(root.GetComponent<Renderer>().enabled);
            Assert.False(a.enabled || b.enabled);
            Assert.Equal(1, root.transform.childCount);
        }

        [Fact]
        public void SeveralMaterialsGiveOneChildEachAndSkippedRenderersStayAsTheyWere()
        {
            Material[] mats = { new Material(new Shader()), new Material(new Shader()), new Material(new Shader()) };
            GameObject root = new GameObject("Props");
            Mesh twoSubMeshes = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, new Vector3(0, 1, 0), Vector3.one } };
            twoSubMeshes.subMeshCount = 2;
            twoSubMeshes.SetTriangles(new[] { 0, 1, 2 }, 0);
            twoSubMeshes.SetTriangles(new[] { 1, 2, 3 }, 1);
            MeshRenderer used = Part("used", root.transform, twoSubMeshes, mats);
            MeshRenderer off = Part("off", root.transform, Triangle(), mats[0]);
            off.enabled = false;
            MeshRenderer meshless = Part("meshless", root.transform, null, mats[0]);
            root.AddComponent<CombineChildren>();
            EngineHost.Frame();

            // With several materials the root gets no filter; each material gets its own "Combined
            // mesh" child instead.
            Assert.Null(root.GetComponent<MeshFilter>());
            Assert.False(used.enabled || off.enabled);
            // A renderer that was already off stays off, and one without a mesh is not combined
            // and stays enabled.
            Assert.True(meshless.enabled);
            GameObject[] combined = Enumerable.Range(0, root.transform.childCount).Select(i => root.transform.GetChild(i).gameObject).Where(g => g.name == "Combined mesh").ToArray();
            Assert.Equal(3, combined.Length);
            int[] Triangles(Material m) => combined.Single(g => g.GetComponent<Renderer>().sharedMaterial == m).GetComponent<MeshFilter>().sharedMesh.triangles;
            Assert.Equal(new[] { 0, 1, 2 }, Triangles(mats[0]));
            Assert.Equal(new[] { 1, 2, 3 }, Triangles(mats[1]));
            // The third material, beyond the mesh's two submeshes, gets the last submesh's
            // triangles again.
            Assert.Equal(new[] { 1, 2, 3 }, Triangles(mats[2]));
            // A combined child mesh keeps all four source vertices.
            Assert.Equal(4, combined[0].GetComponent<MeshFilter>().sharedMesh.vertexCount);
        }

        /// <summary>
        /// Each part gets a collider, a body part component and a rigidbody, and every part except
        /// "hip" also gets a character joint; the enemy is turned 90 degrees about Y.
        /// </summary>
        static EnemyRagdollController Ragdoll(out Rigidbody[] bodies, params string[] parts)
        {
            GameObject enemy = new GameObject("Enemy");
            enemy.SetActive(false);
            enemy.transform.rotation = Quaternion.Euler(0, 90, 0);
            bodies = parts.Select(name =>
            {
                GameObject go = new GameObject(name);
                go.transform.parent = enemy.transform;
                go.transform.localPosition = new Vector3(0, 1, 0);
                go.AddComponent<Collider>();
                if (name != "hip") go.AddComponent<CharacterJoint>();
                go.AddComponent<EnemyRagBodyPart>();
                return go.AddComponent<Rigidbody>();
            }).ToArray();
            var ragdoll = enemy.AddComponent<EnemyRagdollController>();
            enemy.SetActive(true);
            EngineHost.Frame();
            return ragdoll;
        }

        [Fact]
        public void RagdollSplitsMassSwitchesPartsPushesAndResets()
        {
            var ragdoll = Ragdoll(out Rigidbody[] bodies, "hip", "spine", "leftLeg", "rightLeg");
            // The hip gets a mass of 10 and each other part gets 5.
            Assert.Equal(new[] { 10f, 5f, 5f, 5f }, bodies.Select(b => b.mass));
            CharacterJoint joint = bodies[1].GetComponent<CharacterJoint>();
            // Joint preprocessing is off and projection is on.
            Assert.False(joint.enablePreprocessing);
            Assert.True(joint.enableProjection);

            // Disabling makes every body kinematic and turns off its collider and body part
            // component; enabling reverses all three.
            ragdoll.DisableRagdoll();
            Assert.All(bodies, b => Assert.True(b.isKinematic && !b.GetComponent<Collider>().enabled && !b.GetComponent<EnemyRagBodyPart>().enabled));
            ragdoll.EnableRagdoll();
            Assert.All(bodies, b => Assert.True(!b.isKinematic && b.GetComponent<Collider>().enabled && b.GetComponent<EnemyRagBodyPart>().enabled));

            // A push of (0,0,10) must give the hip an impulse of (0,0,42) and a velocity-change
            // torque of (0,0,-500).
            ragdoll.PushRagdoll(new Vector3(0, 0, 10));
            Assert.Equal(new Vector3(0, 0, 42), bodies[0].lastForce);
            Assert.Equal(ForceMode.Impulse, bodies[0].lastForceMode);
            Assert.True((bodies[0].lastTorque - new Vector3(0, 0, -500)).magnitude < 0.01f);
            Assert.Equal(ForceMode.VelocityChange, bodies[0].lastTorqueMode);

            bodies[0].transform.localPosition = new Vector3(4, 0, 2);
            // ResetRoot moves the displaced hip back to its starting local position (0,1,0).
            ragdoll.ResetRoot();
            Assert.Equal(new Vector3(0, 1, 0), bodies[0].transform.localPosition);
        }
    }
}

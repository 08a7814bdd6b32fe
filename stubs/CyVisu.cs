// Stand-in for the host application's scene and file assemblies (Brivelin.CyVisu, Brivelin.CyVisu.Collections,
// Brivelin.CyVisu.Files, Brivelin.CyVisu.Public), which can't be had here: only the members that the plug-in and
// the example call. Its nodes keep a name, flags and children but no geometry, materials or transforms, so
// ApplyTransformToGeometry and WeldMaterials change nothing, the two flags of Clone choose nothing, and
// DisposeSceneNode has nothing to release.
namespace Brivelin.CyVisu.Public
{
    using System.Collections;
    using System.Collections.Generic;

    public interface ISceneNode
    {
        string Name { get; set; }

        bool IsInternal { get; set; }

        bool Selected { get; set; }

        IList NonVisualChunks { get; }

        int ChildCount { get; }

        ISceneNode GetChild(int index);

        void AddChild(ISceneNode child);

        ISceneNode Clone(bool shareGeometry, bool shareMaterials);

        void ApplyTransformToGeometry();

        void WeldMaterials();

        void WeldGeometry();
    }

    public interface ICameraNode : ISceneNode
    {
    }

    public interface ILightNode : ISceneNode
    {
    }

    public class SceneNode : ISceneNode
    {
        private List<ISceneNode> children = new List<ISceneNode>();
        private ArrayList nonVisualChunks = new ArrayList();

        public string Name { get; set; }

        public bool IsInternal { get; set; }

        public bool Selected { get; set; }

        public IList NonVisualChunks
        {
            get { return this.nonVisualChunks; }
        }

        public int ChildCount
        {
            get { return this.children.Count; }
        }

        public ISceneNode GetChild(int index)
        {
            return this.children[index];
        }

        public void AddChild(ISceneNode child)
        {
            this.children.Add(child);
        }

        /// <summary>
        /// Copies the node with its chunks and its children.
        /// </summary>
        public ISceneNode Clone(bool shareGeometry, bool shareMaterials)
        {
            SceneNode copy = (SceneNode)this.MemberwiseClone();
            copy.nonVisualChunks = new ArrayList(this.nonVisualChunks);
            copy.children = new List<ISceneNode>();
            foreach (ISceneNode child in this.children)
            {
                copy.children.Add(child.Clone(shareGeometry, shareMaterials));
            }

            return copy;
        }

        public void ApplyTransformToGeometry()
        {
        }

        public void WeldMaterials()
        {
        }

        /// <summary>
        /// Combines this node and all below it into this one object: its children go.
        /// </summary>
        public void WeldGeometry()
        {
            this.children.Clear();
        }
    }

    public class CameraNode : SceneNode, ICameraNode
    {
    }

    public class LightNode : SceneNode, ILightNode
    {
    }
}

namespace Brivelin.CyVisu.Collections
{
    using System.Collections.Generic;

    using Brivelin.CyVisu.Public;

    public class SceneNodeList : List<ISceneNode>
    {
    }
}

namespace Brivelin.CyVisu
{
    using Brivelin.CyVisu.Collections;
    using Brivelin.CyVisu.Public;

    public class SceneGraph
    {
        /// <summary>
        /// The top-level objects of the scene.
        /// </summary>
        public SceneNodeList Objects { get; } = new SceneNodeList();
    }

    public class ViewMap3D
    {
        public SceneGraph SceneGraph { get; } = new SceneGraph();
    }

    public static class SceneManager
    {
        public static ISceneNode CreateGroupNode()
        {
            return new SceneNode();
        }

        public static void DisposeSceneNode(ISceneNode sceneNode)
        {
        }
    }
}

namespace Brivelin.CyVisu.Files
{
    using System.IO;
    using System.Text;

    using Brivelin.CyUtil.IO;
    using Brivelin.CyVisu.Public;

    public interface ISceneNodeWriter : IWriter
    {
        bool Write(ISceneNode sceneNode, string fileName);
    }

    /// <summary>
    /// Writes a tree as text: one line a node with its name, indented by two spaces a level.
    /// </summary>
    public class CYGObjectWriter : ISceneNodeWriter
    {
        public FileTypeDescription[] SupportedFileTypes { get; } = { new FileTypeDescription("CYG object file", "cyg") };

        public bool Write(ISceneNode sceneNode, string fileName)
        {
            StringBuilder text = new StringBuilder();
            AppendNode(text, sceneNode, 0);
            File.WriteAllText(fileName, text.ToString());

            return true;
        }

        private static void AppendNode(StringBuilder text, ISceneNode sceneNode, int depth)
        {
            text.Append(' ', 2 * depth).AppendLine(sceneNode.Name);
            for (int i = 0; i < sceneNode.ChildCount; i++)
            {
                AppendNode(text, sceneNode.GetChild(i), depth + 1);
            }
        }
    }
}

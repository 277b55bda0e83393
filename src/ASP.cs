using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Windows.Forms;

namespace PIC
{
    /// <summary>
    /// The procedures of one vehicle model, from table ICAsp. A row's NodeType (0 folder, 1 note,
    /// 2 info, 3 info2) is its image index in FormASP.
    /// </summary>
    internal class ASP
    {
        private int FManufacturerID;
        private int FModelID;

        public ASP(int AManufacturerID, int AModelID)
        {
            FManufacturerID = AManufacturerID;
            FModelID = AModelID;
        }

        /// <summary>
        /// A root node for the model, then each row under its parent (the root where it has none).
        /// Tag holds the picture number only where the row has one.
        /// </summary>
        public void Present(TreeView ATree)
        {
            ATree.BeginUpdate();
            ATree.Nodes.Clear();
            TreeNode root = new TreeNode(DataStore.Singleton.GetManufacturer(FManufacturerID) + " " + DataStore.Singleton.GetModel(FModelID));
            ATree.Nodes.Add(root);
            Dictionary<int, TreeNode> nodes = new Dictionary<int, TreeNode>();
            List<KeyValuePair<TreeNode, int>> parents = new List<KeyValuePair<TreeNode, int>>();
            using (DbCommand comm = DataStore.Singleton.Conn.CreateCommand())
            {
                comm.CommandText = "select AspID, ParentID, NodeType, Description, PictureNo from ICAsp where ModelID = @ModelID order by AspID";
                comm.Parameters.Add(new SQLiteParameter("@ModelID", FModelID));
                using (DbDataReader reader = comm.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        TreeNode node = new TreeNode(reader.GetString(3));
                        node.ImageIndex = node.SelectedImageIndex = reader.GetInt32(2);
                        if (!reader.IsDBNull(4))
                            node.Tag = reader.GetInt32(4);
                        nodes[reader.GetInt32(0)] = node;
                        parents.Add(new KeyValuePair<TreeNode, int>(node, reader.IsDBNull(1) ? 0 : reader.GetInt32(1)));
                    }
                }
            }
            foreach (KeyValuePair<TreeNode, int> kv in parents)
            {
                TreeNode parent;
                (nodes.TryGetValue(kv.Value, out parent) ? parent : root).Nodes.Add(kv.Key);
            }
            ATree.ExpandAll();
            ATree.EndUpdate();
        }
    }
}

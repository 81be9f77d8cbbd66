using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework;

/// <summary>
/// The focus of the TV remote: the controls of the screen on top (the dialogs, else the last view
/// shown) as nodes linked to their nearest neighbour on each side, the focused node, and, inside a
/// list, the focused item of the list.
/// </summary>
public class TVIputModel
{
    public enum Type
    {
        None,
        Veiw,
        Dialog
    }

    /// <summary>
    /// A control and its nearest neighbours.
    /// </summary>
    public class Node
    {
        public Selectable selectable;
        public Node up;
        public Node down;
        public Node left;
        public Node right;

        public Node(Selectable selectable)
        {
            this.selectable = selectable;
        }

        /// <summary>
        /// The neighbour an arrow key leads to, or null.
        /// </summary>
        public Node GetNode(KeyCode code)
        {
            switch (code)
            {
                case KeyCode.UpArrow:
                    return up;
                case KeyCode.DownArrow:
                    return down;
                case KeyCode.LeftArrow:
                    return left;
                case KeyCode.RightArrow:
                    return right;
            }
            return null;
        }

        public Node GetAnyNode()
        {
            return up ?? down ?? left ?? right;
        }
    }

    public bool mAllowInput = true;
    public bool mIsJumpWaiting;
    public bool mNetworkWaiting;
    public bool mNeedUpdate;
    /// <summary>
    /// True while the focus is inside a list.
    /// </summary>
    public bool mInToScrollRect;

    public List<MonoView> mListViewRoot = new List<MonoView>();
    public List<MonoView> mListDialogRoot = new List<MonoView>();
    /// <summary>
    /// The roots whose controls are the targets now.
    /// </summary>
    public List<MonoView> mListTargetRoot = new List<MonoView>();
    public List<Node> mListTarget = new List<Node>();
    /// <summary>
    /// The targets from left to right, and from the top down.
    /// </summary>
    public List<Node> xAxisList = new List<Node>();
    public List<Node> yAxisList = new List<Node>();

    public Node mCurrentNode;
    /// <summary>
    /// The node last focused on a view, to come back to when its dialogs close.
    /// </summary>
    public Node mViewNode;
    public Node mCurrentScrolNode;

    private Type mType = Type.None;
    private readonly List<Node> xScrollAxisList = new List<Node>();
    private readonly List<Node> yScrollAxisList = new List<Node>();
    /// <summary>
    /// The list item focused when the focus last left a list.
    /// </summary>
    private Selectable mPreviousScrollSelectable;

    public bool IsType(Type type)
    {
        return mType == type;
    }

    /// <summary>
    /// The dialogs are on top when there are any; else the last view shown that is still on
    /// screen.
    /// </summary>
    public void UpdateType()
    {
        mListDialogRoot.RemoveAll(root => root == null);
        mListViewRoot.RemoveAll(root => root == null);
        mListTargetRoot.Clear();
        if (mListDialogRoot.Count > 0)
        {
            mType = Type.Dialog;
            mListTargetRoot.AddRange(mListDialogRoot);
            return;
        }
        for (int i = mListViewRoot.Count - 1; i >= 0; i--)
        {
            if (mListViewRoot[i].gameObject.activeInHierarchy)
            {
                mType = Type.Veiw;
                mListTargetRoot.Add(mListViewRoot[i]);
                return;
            }
        }
        mType = Type.None;
    }

    public List<Node> GetNodeListFromSelectableList(List<Selectable> selectables)
    {
        List<Node> nodes = new List<Node>();
        foreach (Selectable selectable in selectables)
        {
            nodes.Add(new Node(selectable));
        }
        return nodes;
    }

    /// <summary>
    /// Links every node to its nearest neighbour on each side, fills the axis lists, and returns
    /// the node to start from: the top-left one, or the bottom-right one fromEnd.
    /// </summary>
    public Node RefreshNode(List<Node> xAxis, List<Node> yAxis, List<Node> nodes, bool fromEnd)
    {
        xAxis.Clear();
        xAxis.AddRange(nodes);
        xAxis.Sort((a, b) => a.selectable.transform.position.x != b.selectable.transform.position.x
            ? a.selectable.transform.position.x.CompareTo(b.selectable.transform.position.x)
            : b.selectable.transform.position.y.CompareTo(a.selectable.transform.position.y));
        yAxis.Clear();
        yAxis.AddRange(nodes);
        yAxis.Sort((a, b) => a.selectable.transform.position.y != b.selectable.transform.position.y
            ? b.selectable.transform.position.y.CompareTo(a.selectable.transform.position.y)
            : a.selectable.transform.position.x.CompareTo(b.selectable.transform.position.x));

        foreach (Node node in nodes)
        {
            node.up = nearest(node, nodes, Vector2.up);
            node.down = nearest(node, nodes, Vector2.down);
            node.left = nearest(node, nodes, Vector2.left);
            node.right = nearest(node, nodes, Vector2.right);
        }

        if (yAxis.Count == 0)
        {
            return null;
        }
        return fromEnd ? yAxis[yAxis.Count - 1] : yAxis[0];
    }

    /// <summary>
    /// The node of the control focused before the targets were read again: on a view the one
    /// last focused there, on a dialog the current one.
    /// </summary>
    public Node GetNodeThatPreviousSelectableInAxisList()
    {
        Node previous = IsType(Type.Veiw) ? mViewNode : mCurrentNode;
        if (previous == null || previous.selectable == null)
        {
            return null;
        }
        return xAxisList.Find(node => node.selectable == previous.selectable);
    }

    public Node GetNodeThatPreviousSelectableInAxisListScroll()
    {
        if (mPreviousScrollSelectable == null)
        {
            return null;
        }
        return xScrollAxisList.Find(node => node.selectable == mPreviousScrollSelectable);
    }

    /// <summary>
    /// The node of the default control of a target root (MonoView.mDefaultSelectable), or null.
    /// </summary>
    public Node GetDefaultNode()
    {
        foreach (MonoView root in mListTargetRoot)
        {
            if (root.mDefaultSelectable == null)
            {
                continue;
            }
            Node node = mListTarget.Find(item => item.selectable == root.mDefaultSelectable);
            if (node != null)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Enters the list of listObject and returns its item to focus first: the last one when the
    /// focus comes up or from the right, else the first. Null, and the focus stays out, when the
    /// list has no item.
    /// </summary>
    public Node InToScrollRest(GameObject listObject, KeyCode code)
    {
        ScrollRect scrollRect = listObject.GetComponent<ScrollRect>();
        if (scrollRect == null || scrollRect.content == null)
        {
            return null;
        }
        List<Selectable> items = new List<Selectable>(scrollRect.content.GetComponentsInChildren<Selectable>());
        items.RemoveAll(item => item is SelectableTV || item is Slider || !item.IsActive());
        if (items.Count == 0)
        {
            return null;
        }
        Node first = RefreshNode(xScrollAxisList, yScrollAxisList, GetNodeListFromSelectableList(items), code == KeyCode.UpArrow || code == KeyCode.LeftArrow);
        mInToScrollRect = true;
        return first;
    }

    /// <summary>
    /// Leaves the list, remembering its focused item.
    /// </summary>
    public void OutToScrollRest()
    {
        if (mInToScrollRect && mCurrentScrolNode != null)
        {
            mPreviousScrollSelectable = mCurrentScrolNode.selectable;
        }
        mInToScrollRect = false;
        mCurrentScrolNode = null;
    }

    public MonoView GetMonoViewFormSelectable(Selectable selectable)
    {
        if (selectable == null)
        {
            return null;
        }
        return selectable.GetComponentInParent<MonoView>();
    }

    /// <summary>
    /// The nearest node on the side of direction; a node off to the side counts twice its offset.
    /// </summary>
    private static Node nearest(Node from, List<Node> nodes, Vector2 direction)
    {
        Vector3 origin = from.selectable.transform.position;
        Node best = null;
        float bestScore = float.MaxValue;
        foreach (Node node in nodes)
        {
            if (node == from)
            {
                continue;
            }
            Vector3 position = node.selectable.transform.position;
            Vector2 delta = new Vector2(position.x - origin.x, position.y - origin.y);
            float along = Vector2.Dot(delta, direction);
            if (along <= 0f)
            {
                continue;
            }
            float across = Mathf.Abs(delta.x * direction.y - delta.y * direction.x);
            float score = along + 2f * across;
            if (score < bestScore)
            {
                bestScore = score;
                best = node;
            }
        }
        return best;
    }
}

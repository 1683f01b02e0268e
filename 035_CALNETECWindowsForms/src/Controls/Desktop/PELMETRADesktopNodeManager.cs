/*
 * Creates desktop nodes and their tile items from a type name. It tries the built-in folder and
 * root types first, then each registered instance provider in registration order, and falls back
 * to plain base instances when no provider answers. The first provider that returns non-null wins,
 * so registration order decides between providers that handle the same name. The manager owns its
 * providers: Dispose disposes every registered one and then empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CALNETEC.Windows.Forms.GUIEvents;

namespace CALNETEC.Windows.Forms.Controls.Desktop
{
    public class PELMETRADesktopNodeManager : IDisposable
    {
        private List<IE2KDesktopItemInstanceProvider> _listDesktopItemInstanceProvider = new List<IE2KDesktopItemInstanceProvider>();

        public void RegisterInstanceProvider(IE2KDesktopItemInstanceProvider yProvider)
        {
            _listDesktopItemInstanceProvider.Add(yProvider);
        }

        public void UnRegisterInstanceProvider(IE2KDesktopItemInstanceProvider yProvider)
        {
            _listDesktopItemInstanceProvider.Remove(yProvider);
        }

        public PELMETRADesktopNodeBase CreateNode(string yTypeName)
        {
            PELMETRADesktopNodeBase node;

            // Built-in types are matched by short class name and checked before any provider, so
            // no provider can supply its own folder or root node. A new folder starts with an
            // empty string argument.
            if (yTypeName == typeof(PELMETRADesktopFolderNode).Name)
            {
                return new PELMETRADesktopFolderNode("");
            }

            if (yTypeName == typeof(PELMETRADesktopRootNode).Name)
            {
                return new PELMETRADesktopRootNode();
            }

            foreach (IE2KDesktopItemInstanceProvider idip in _listDesktopItemInstanceProvider)
            {
                node = idip.CreateNode(yTypeName);
                if (node != null)
                    return node;
            }

            // An unknown name never yields null; it gives a bare base node.
            return new PELMETRADesktopNodeBase();        // default implementation
        }

        public PELMETRADesktopTileItem CreateTileItem(PELMETRADesktopNodeBase yNode)
        {
            PELMETRADesktopTileItem item;

            foreach (IE2KDesktopItemInstanceProvider idip in _listDesktopItemInstanceProvider)
            {
                item = idip.CreateTileItem(yNode);
                if (item != null)
                    return item;
            }
            
            // As with nodes, a node that no provider handles still gets a plain default tile item,
            // never null.
            return new PELMETRADesktopTileItem();    // default implementation;
        }

        public void Dispose()
        {
            // Iterating over a copy keeps the loop valid if a provider's Dispose unregisters
            // itself from this list.
            foreach (IE2KDesktopItemInstanceProvider idip in _listDesktopItemInstanceProvider.ToArray())
            {
                idip.Dispose();
            }

            _listDesktopItemInstanceProvider.Clear();
        }
    }
}

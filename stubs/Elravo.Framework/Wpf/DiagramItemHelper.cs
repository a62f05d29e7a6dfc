// Plain stand-in for the maker's diagram graph helpers: the geometry of diagram items without views.
using System;
using System.Collections.Generic;
using System.Windows;
using Elravo.ModelFramework;

namespace Elravo.Wpf.Framework.Graph
{
    public static class DiagramItemHelper
    {
        private static readonly Size sDefaultSize = new Size(150, 100);
        private static readonly Dictionary<string, Size> sDefaultSizes = new Dictionary<string, Size>
        {
            { "Hub", new Size(100, 50) },
            { "Jump", new Size(100, 50) },
            { "Comment", new Size(200, 100) }
        };

        /// <summary>Centre of the item in diagram coordinates.</summary>
        public static Point GetCenter(ConnectableModel aModel)
        {
            return new Point(aModel.Position.X + aModel.Size.Width / 2, aModel.Position.Y + aModel.Size.Height / 2);
        }

        /// <summary>Size a new item of that kind gets (a node kind by class name, else a general node size).</summary>
        public static Size GetDefaultSize(Type aType)
        {
            for (Type type = aType; type != null; type = type.BaseType)
            {
                Size size;
                if (sDefaultSizes.TryGetValue(type.Name, out size))
                {
                    return size;
                }
            }
            return sDefaultSize;
        }
    }
}

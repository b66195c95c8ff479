/*
 * Corrects object-pool geometry for the line width of attached CLineStyle objects. For polygons
 * wider than 1, the Transform is shifted up and left by half the width. For lines of width 1 or
 * more, the endpoints are moved, the Transform is shifted, and OriginalPoints is recomputed by
 * removing the offset between Points and the transformed OriginalPoints and then applying the
 * inverse of the old Transform. PointHelper and MatrixHelper read and write the "(x,y)" point
 * lists and the six-part "(…)" matrix strings these properties use. Convert runs polygons and then
 * lines, saves, and returns true; a parse exception escapes before the save.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using Solnolia.Common.Contracts.Conversion;
using Solnolia.Common.Contracts.Xml;
using Solnolia.Common.DataTypes.JetViewSystem;
using Solnolia.JVERProjectConverterDotNet.Resources;
using Solnolia.JVERProjectConverterDotNet.Singletons;
using Solnolia.Common.DataTypes.Resources;
using Solnolia.JVERProjectConverterDotNet.Utils;
using System.Linq;
using Solnolia.Common.Contracts.Enum;

namespace Solnolia.JVERProjectConverterDotNet.XMLConverter
{
    internal class JVVertexConverter : CJVBaseConverter
    {
        /// <summary>
        /// Passed as the last argument of every SetPropertyValue call here.
        /// </summary>
        private const bool DontUseCData = false;

        public JVVertexConverter(SJVConverterInitialData intitialData) :
            base(intitialData, JVConversionItem.ObjectPool, PlatformType.Undefined)
        {
        }

        /// <summary>
        /// Converts the old vertex conventions to the new ones.
        /// </summary>
        internal override bool Convert()
        {
            ConvertPolygons();
            ConvertLines();

            SaveDocument();

            return true;
        }

        protected override void ResolveLinkedItems() { }

        /// <summary>
        /// Converts the polygons.
        /// </summary>
        private void ConvertPolygons()
        {
            // The path starts at the document node, so only top-level Objects of a
            // JetView-ObjectPool root are visited.
            XmlNodeList polygons = Document.SelectNodes("JetView-ObjectPool/Objects/Object[@Class='CPolygon']");

            if (polygons == null)
                return; //Nothing to convert

            foreach (XmlNode xPolygon in polygons)
            {
                XmlNode propertySheet = XmlUtils.GetPropertySheet(xPolygon, ResXML.POLYGON);

                Matrix oMatrix = MatrixHelper.Parse(XmlUtils.GetXmlProperty(propertySheet, ResXML.TRANSFORM))
                                 ?? new Matrix();

                XmlNodeList subObjects = xPolygon.SelectNodes("Objects/Object");
                if (subObjects != null)
                {
                    foreach (object subObject in subObjects)
                    {
                        //Get the subobject and its SID
                        uint nJVSID = JVConvert.toDWord(XmlUtils.GetXmlNodeAttribute((XmlNode)subObject, ResXML.JVSID), uint.MaxValue);

                        //Get the sub object node
                        string xPath = string.Format("{0}/{1}/{2}[@{3}='{4}']", ResXML.JVOBJECTPOOL, ResXML.OBJECTS, ResXML.OBJECT, ResXML.JVSID, nJVSID);
                        XmlNode subObjectNode = Document.SelectSingleNode(xPath);

                        // The referenced object is looked up among the pool's top-level objects,
                        // and only CLineStyle objects affect the polygon.
                        if (subObjectNode != null && XmlUtils.GetXmlNodeAttribute(subObjectNode, "Class") == "CLineStyle")
                        {
                            // Get the line width by getting the width attribute from the property sheet node
                            int nLineWidth = JVConvert.toInt(XmlUtils.GetXmlProperty(subObjectNode.SelectSingleNode(ResXML.PROPERTYSHEET), ResXML.WIDTH));

                            //Only line width 1 does not have a problem
                            if (nLineWidth > 1)
                            {
                                // Width 5 gives 5/2.0 = 2.5, truncated to 2, so the Transform
                                // gains a translation of (-2,-2) after its existing terms. The
                                // same matrix is reused, so several qualifying styles accumulate
                                // shifts.
                                int nWidthHalf = (int)(nLineWidth / 2.0);
                                oMatrix.Translate(-nWidthHalf, -nWidthHalf, MatrixOrder.Append);
                                XmlUtils.SetPropertyValue(propertySheet, ResXML.TRANSFORM, MatrixHelper.ToString(oMatrix), DontUseCData);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts lines.
        /// </summary>
        private void ConvertLines()
        {
            XmlNodeList lines = Document.SelectNodes("JetView-ObjectPool/Objects/Object[@Class='CLine']");

            if (lines == null)
                return; //Nothing to convert

            foreach (XmlNode xLine in lines)
            {
                XmlNodeList subObjects = xLine.SelectNodes("Objects/Object");
                if (subObjects != null)
                {
                    XmlNode propertySheet = XmlUtils.GetPropertySheet(xLine, ResXML.LINE);
                    if (propertySheet != null)
                    {
                        // PointHelper.Parse throws on malformed lists, and this is not caught in
                        // this class.
                        Point[] points = PointHelper.Parse(XmlUtils.GetXmlProperty(propertySheet, ResXML.POINTS));
                        Point[] originalPoints = PointHelper.Parse(XmlUtils.GetXmlProperty(propertySheet, ResXML.ORIGINALPOINTS));
                        Matrix oMatrix = MatrixHelper.Parse(XmlUtils.GetXmlProperty(propertySheet, ResXML.TRANSFORM))
                                         ?? new Matrix();

                        // The stored OriginalPoints are transformed on a copy; difference is how
                        // far the first stored point lies from its transformed original, e.g.
                        // Points[0] (10,10), OriginalPoints[0] (0,0), and a translation of (8,8)
                        // give (2,2).
                        Point[] originalPointsCloned = (Point[])originalPoints.Clone();
                        oMatrix.TransformPoints(originalPointsCloned);
                        Point difference = new Point(0, 0);
                        difference.X = points[0].X - originalPointsCloned[0].X;
                        difference.Y = points[0].Y - originalPointsCloned[0].Y;

                        foreach (object subObject in subObjects)
                        {
                            //Get the subobject and its SID
                            uint nJVSID = JVConvert.toDWord(XmlUtils.GetXmlNodeAttribute((XmlNode)subObject, ResXML.JVSID), uint.MaxValue);

                            //Get the sub object node
                            string xPath = string.Format("{0}/{1}/{2}[@{3}='{4}']", ResXML.JVOBJECTPOOL, ResXML.OBJECTS, ResXML.OBJECT, ResXML.JVSID, nJVSID);
                            XmlNode subObjectNode = Document.SelectSingleNode(xPath);

                            if (subObjectNode != null && XmlUtils.GetXmlNodeAttribute(subObjectNode, "Class") == "CLineStyle")
                            {
                                // Get the line width by getting the width attribute from the property sheet node
                                int nLineWidth = JVConvert.toInt(XmlUtils.GetXmlProperty(subObjectNode.SelectSingleNode(ResXML.PROPERTYSHEET), ResXML.WIDTH));

                                //Only line width 1 does not have a problem
                                if (nLineWidth >= 1)
                                {
                                    // Line found with width between 1 and...no upper limit here. The calculations should work either way.
                                    Matrix oNewMatrix = oMatrix.Clone();
                                    int nWidthHalf = (int)(nLineWidth / 2.0);

                                    // Special Case for polylines
                                    if (points.Length > 2)
                                    {
                                        Point pFirstEnd = points[0]; // First End
                                        Point pFirstVertex = points[1]; // First Vertex
                                        Point pLastEnd = points[points.Length - 2]; // Last End
                                        Point pLastVertex = points[points.Length - 1]; // Last Vertex

                                        HandlePolylineEnd(ref pFirstEnd, pFirstVertex, nLineWidth);
                                        HandlePolylineEnd(ref pLastVertex, pLastEnd, nLineWidth);

                                        points[0] = pFirstEnd;
                                        points[points.Length - 1] = pLastVertex;
                                        oNewMatrix.Translate(-nWidthHalf, -nWidthHalf, MatrixOrder.Append);
                                    }
                                    else if (points.Length == 2)
                                    {
                                        // Special Case for straight lines

                                        Point pEnd1 = points[0];
                                        Point pEnd2 = points[points.Length - 1];
                                        // Vertical line: the second end is widened in X and the
                                        // Transform shifted left, e.g. (5,0)-(5,20) with width 4
                                        // becomes (5,0)-(9,20) with a translation of (-2,0).
                                        if (pEnd1.X == pEnd2.X)
                                        {
                                            // Delta in Y direction
                                            pEnd2.X += nLineWidth;
                                            oNewMatrix.Translate(-nWidthHalf, 0.0f, MatrixOrder.Append);
                                        }
                                        else if (pEnd1.Y == pEnd2.Y)
                                        {
                                            // Delta in X direction
                                            pEnd2.Y += nLineWidth;
                                            oNewMatrix.Translate(0.0f, -nWidthHalf, MatrixOrder.Append);
                                        }
                                        else
                                        {
                                            // Diagonal Line, shortening not necessary
                                        }

                                        points[0] = pEnd1;
                                        points[points.Length - 1] = pEnd2;
                                    }

                                    // The copy receives the normalisation and inversion, while
                                    // points keeps the adjusted positions used above.
                                    Point[] oNewPoints = (Point[])points.Clone();

                                    // Normalize points to original coordinates

                                    for (int i = 0; i < oNewPoints.Length; i++)
                                    {
                                        oNewPoints[i].Offset(-difference.X, -difference.Y);
                                    }

                                    //	What's left is the calculation of the new original points and transformation matrix
                                    if (oMatrix.IsInvertible)
                                    {
                                        using (Matrix oInverseMatrix = oMatrix.Clone())
                                        {
                                            oInverseMatrix.Invert();
                                            oInverseMatrix.TransformPoints(oNewPoints);
                                        }
                                    }
                                    else
                                    {
                                        // Can't convert this one...
                                        oNewMatrix.Reset();
                                        Log(JVMessagetype.Warning, string.Format(ResWarnMsg.CONVERSION_FAILED_FOR_LINE_0_1, JVConvert.ToUInt(XmlUtils.GetXmlNodeAttribute(xLine, ResXML.JVSID)), XmlUtils.GetXmlNodeAttribute(xLine, ResXML.OBJECTNAME)));
                                    }

                                    XmlUtils.SetPropertyValue(propertySheet, ResXML.ORIGINALPOINTS, PointHelper.ToString(oNewPoints), DontUseCData);
                                    XmlUtils.SetPropertyValue(propertySheet, ResXML.TRANSFORM, MatrixHelper.ToString(oNewMatrix), DontUseCData);
                                    // Ends the search through the sub-objects once one CLineStyle
                                    // has been applied.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the end point by half the width, using integer division (width 5 moves it by 2).
        /// Axis-aligned segments only move when the end lies below or to the right of the other
        /// point; for example (10,30) against (10,0) with width 6 becomes (10,27). On a diagonal,
        /// an end below the other point always loses Y; otherwise it moves in X toward the other
        /// point.
        /// </summary>
        internal void HandlePolylineEnd(ref Point pEnd, Point pVertex, int lineWidth)
        {
            if (pEnd.X == pVertex.X)
            {
                // Only Y difference
                if (pEnd.Y > pVertex.Y)
                {
                    pEnd.Y -= lineWidth / 2;
                }
            }
            else if (pEnd.Y == pVertex.Y)
            {
                // Only X difference
                if (pEnd.X > pVertex.X)
                {
                    pEnd.X -= lineWidth / 2;
                }
            }
            else
            {
                // Mixed Difference
                if (pEnd.Y > pVertex.Y)
                {
                    if (pEnd.X > pVertex.X)
                    {
                        pEnd.Y -= lineWidth / 2;
                    }
                    else
                    {
                        pEnd.Y -= lineWidth / 2;
                    }
                }
                else
                {
                    if (pEnd.X > pVertex.X)
                    {
                        pEnd.X -= lineWidth / 2;
                    }
                    else
                    {
                        pEnd.X += lineWidth / 2;
                    }
                }
            }
        }
    }

    public class PointHelper
    {
        /// <summary>
        /// Splitting "(1,2)(3,4)" on ')' gives "(1,2", "(3,4" and an empty tail; empty pieces are
        /// skipped, and any piece without exactly two comma-separated parts throws.
        /// </summary>
        public static Point[] Parse(string sPoints)
        {
            string[] sList = sPoints.Split(')');
            List<Point> oPointList = new List<Point>();
            foreach (string sPoint in sList)
            {
                if (sPoint.Length < 1)
                    continue;

                string[] sPointValues = sPoint.TrimStart('(').Split(',');
                if (sPointValues.Length == 2)
                    oPointList.Add(new Point(JVConvert.toInt(sPointValues[0]), JVConvert.toInt(sPointValues[1])));
                else
                    throw new ArgumentException("Invalid point list: " + sPoints, "sPoints");
            }
            return oPointList.ToArray();
        }

        /// <summary>
        /// Inverse of Parse; a null array gives an empty string.
        /// </summary>
        public static string ToString(Point[] points)
        {
            string ret = string.Empty;
            if (points == null)
                return ret;

            foreach (Point pt in points)
            {
                ret += string.Format("({0},{1})", pt.X, pt.Y);
            }

            return ret;
        }
    }

    public class MatrixHelper
    {
        /// <summary>
        /// Null or empty text yields the identity matrix. The six parts are reordered into the
        /// constructor's (m11, m12, m21, m22, dx, dy) order, e.g. "(1)(0)(5)(0)(1)(7)" is a
        /// translation by (5,7).
        /// </summary>
        public static Matrix Parse(string matrix)
        {
            if (string.IsNullOrEmpty(matrix))
                return new Matrix();

            // "(m11)(m21)(m31)(m12)(m22)(m32)" to Matrix(m11, m12, m21, m22, m31, m32)
            matrix = matrix.Trim('(', ')');
            string[] values = matrix.Split(new string[] { ")(" }, StringSplitOptions.None);
            if (values.Length != 6)
                throw new FormatException("Invalid matrix definition: " + matrix);

            return new Matrix(JVConvert.toFloat(values[0]), JVConvert.toFloat(values[3]), JVConvert.toFloat(values[1]), JVConvert.toFloat(values[4]), JVConvert.toFloat(values[2]), JVConvert.toFloat(values[5]));
        }

        /// <summary>
        /// Elements come in (m11, m12, m21, m22, dx, dy) order and are written back in Parse's
        /// layout, so the translation by (5,7) gives "(1)(0)(5)(0)(1)(7)"; null is written as the
        /// identity.
        /// </summary>
        public static string ToString(Matrix matrix)
        {
            if (matrix == null)
                matrix = new Matrix();

            float[] a = matrix.Elements;
            return string.Format("({0})({1})({2})({3})({4})({5})", a[0], a[2], a[4], a[1], a[3], a[5]);
        }
    }
}

/*
 * Mutable pair of double coordinates used alongside System.Drawing.PointF: every constructor
 * funnels through Init, and ToPointF narrows both values back to float, so any precision beyond
 * single is lost.
 */
using System;
using System.Drawing;

namespace Solnolia.Common.DataTypes.JetViewSystem
{
	[Serializable]
	public class PointD
	{
		public PointD()
		{
			Init(0, 0);
		}

		public PointD(double x, double y)
		{
			Init(x, y);
		}

		public PointD(PointD p)
		{
			Init(p.X, p.Y);
		}

		public PointD(PointF p)
		{
			Init(p.X, p.Y);
		}

		internal void Init(double x, double y)
		{
			X = x;
			Y = y;
		}

		internal void Init(float x, float y)
		{
			X = x;
			Y = y;
		}

		public double X
		{
			get;
			set;
		}

		public double Y
		{
			get;
			set;
		}

		public PointF ToPointF()
		{
			return new PointF(Convert.ToSingle(X), Convert.ToSingle(Y));
		}
	}
}

/*
 * Builds a GDI+ Pen whose dash pattern follows a 16-bit on/off mask, where a set bit draws and a
 * cleared bit leaves a gap. CreateLineArtPen checks the mask and creates a pen. SetBits then
 * changes that pen through a ref parameter, so the caller can get back a solid pen, a dashed pen
 * or null. Dashed patterns are built by cutting the circular mask into runs of set bits, each
 * followed by its run of cleared bits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;

namespace Solnolia.Controls.Drawing
{
/// <summary>
/// Pattern units are whole bits, and GDI+ scales DashPattern and DashOffset by the pen width. One
/// bit is therefore one pen width along the line.
/// </summary>
public class LineArtPen
{
    //maximal 16 bit
    public static int _maxBits = 16;



    /// <summary>
    /// Creates a Linepen with 16 shifts, where each shift is 1/16 of the line.
    /// </summary>
    /// <param name="color"></param>
    /// <param name="width"></param>
    /// <param name="bits"></param>
    /// <returns></returns>
    public static Pen CreateLineArtPen(Color color, float width, BitArray bits)
    {
        // The mask length must equal _maxBits exactly; shorter or longer arrays are rejected
        // before any pen is created.
        if(bits == null)        throw new ArgumentNullException("bits");
        if(bits.Count != _maxBits)
            throw new ArgumentOutOfRangeException("count of bits", bits.Count, "the BitArray must have a size of 18 bits");

        Pen pen = new Pen(color, width);
        // SetBits may replace pen with null, so the returned value can be null even though a pen
        // was constructed.
        SetBits(ref pen, bits);
        return pen;
    }

    private static void SetBits(ref Pen pen, BitArray bits)
    {
        // sonderfall, nur wenn alle gleich
        bool bCurrent = bits[0];
        // A uniform mask has no runs to split: all set gives a solid line, all cleared gives null
        // (nothing to draw).
        bool bAllEqual = true;
        for(int i = 1; i < bits.Count; ++i)
        {
            bool bCmp = bits[i];
            if(bCmp != bCurrent)
            {
                bAllEqual = false;
                break;
            }
        }
        if(bAllEqual)
        {   // alle gleich => DashStyle setzen und beenden
            if(bCurrent)
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                return;
            }
            else
            {
                pen = null;
                return;
            }
        }



        // index becomes the bit at which a run of set bits begins, so the circular walk below
        // starts on a dash.
        int index = 0;
        List<PairDashDot> listDashes = new List<PairDashDot>();

        // finde den Start
        for(int i = 0; i < _maxBits; ++i)
        {
            if(bits[i])
            {
                index = i;
                break;
            }
        }
        // Here bit 0 is set. If that run wraps in from the top bits, the start moves back, e.g.
        // bits 14,15,0,1 set gives index 14. If bit 15 is cleared, i+1 reaches 16 and index
        // returns to 0.
        if(index == 0)
        {
            for(int i = _maxBits - 1; i > 0; --i)
            {
                if(!bits[i])
                {
                    index = i + 1;
                    if(index < _maxBits)
                        break;
                    else
                    {
                        index = 0;
                        break;
                    }
                }
            }
        }

        if(index >= _maxBits)
        {
            pen = null;
            return;
        }

        PairDashDot dashDot = new PairDashDot();
        listDashes.Add(dashDot);

        // Walks all 16 positions once, wrapping past bit 15 to bit 0, and counts set bits into
        // _dashes and cleared bits into _dots of the current pair.
        for(int i = index; i < _maxBits + index; ++i)
        {
            int _current = i;
            if(_current >= _maxBits) _current -= _maxBits;
            if(bits[_current])
            {
                dashDot._dashes += 1;
                // A pair collects its dashes before any dots; a set bit after dots would mean a
                // run boundary was missed.
                Trace.Assert(dashDot._dots == 0, "error in parsing bitArray");
            }
            else
            {
                dashDot._dots += 1;
                // Peeks at the next bit. Reaching index again ends the walk, and a set bit after a
                // gap opens a new pair.
                _current += 1;
                if(_current >= _maxBits)
                    _current = 0;
                if(_current == index) //Dies haben wir schon, jetzt sind wir am Start
                    break;
                if(bits[_current] == true)
                {   // Start eines neuen
                    dashDot = new PairDashDot();
                    listDashes.Add(dashDot);
                }
            }
        }

        // Example: bits 0-3 and 8-9 set, rest cleared, gives pairs (4,4) and (2,6) and pattern
        // {4,4,2,6}, which totals 16.
        float[] dashs = new float[listDashes.Count * 2];
        for(int i = 0; i < listDashes.Count; ++i)
        {
            dashs[i * 2] = listDashes[i]._dashes;
            dashs[i * 2 + 1] = listDashes[i]._dots;
        }

        try
        {
            // If GDI+ rejects the pattern, the error is traced and the caller receives null.
            pen.DashPattern = dashs;
        }
        catch(Exception e)
        {
            Trace.TraceError(e.Message);
            pen = null;
            return;
        }


        // Reihenfolge beachten: dashes muessen vor dots gesetzt werden
        if(index > 0)
            pen.DashOffset = -index;
    }


    /// <summary>
    /// Holds one dash run followed by the gap run after it, both counted in bits.
    /// </summary>
    private class PairDashDot
    {
        public PairDashDot()    {  _dashes = 0; _dots = 0 ;}

        public ushort _dashes;
        public ushort _dots;
    }
}
}

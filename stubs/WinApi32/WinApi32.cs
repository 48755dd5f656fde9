// Stand-in for the Windows GDI and User API (gdi32.dll / user32.dll) as the program calls them:
// GetDeviceCaps, SetROP2, MoveToEx, LineTo, ScrollDC and the structs POINT, SIZE, RECT.
// Under Mono the handle from Graphics.GetHdc() is libgdiplus's own graphics object, whose second
// field is the cairo context it draws with; the work is done on that surface: plain lines through
// Graphics.FromHdc, the inverting pen (R2_NOT) and the pixel shift through cairo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Runtime.InteropServices;

namespace WinApi32 {
  public struct POINT {
	public int x;
	public int y;
  }

  public struct SIZE {
	public int cx;
	public int cy;
  }

  public struct RECT {
	public int left;
	public int top;
	public int right;
	public int bottom;
  }

  public static class Gdi32 {
	const int HORZSIZE = 4, VERTSIZE = 6, ASPECTX = 40, ASPECTY = 42;
	const int PHYSICALWIDTH = 110, PHYSICALHEIGHT = 111, PHYSICALOFFSETX = 112, PHYSICALOFFSETY = 113;
	const int R2_NOT = 6, R2_COPYPEN = 13;

	static readonly Dictionary<IntPtr, int> rop = new Dictionary<IntPtr, int>();
	static readonly Dictionary<IntPtr, Point> pos = new Dictionary<IntPtr, Point>();

	/// <summary>
	/// Page values of the device. A printed page (the PostScript surface of Mono's printing) is
	/// described by the page settings Mono keeps for that surface; any other surface (the preview
	/// bitmap, a window) by its own size and resolution, without hard margins.
	/// </summary>
	public static int GetDeviceCaps(IntPtr hdc, int index) {
	  float dpiX, dpiY;
	  double wPx, hPx, offX = 0, offY = 0, wMm, hMm;
	  PageSettings ps = PrintedPage(hdc);
	  if(ps != null) {
		// The printing surface is the caller's own busy graphics; its units are 1/100 inch
		// unless the printer tells its resolution (only ratios of these values are used).
		PrinterResolution res = ps.PrinterResolution;
		bool known = res != null && res.X > 0 && res.Y > 0;
		dpiX = known ? res.X : 100;
		dpiY = known ? res.Y : 100;
		// The whole sheet: Mono's PageSettings.Bounds leaves out the margins.
		PaperSize paper = ps.PaperSize;
		Rectangle b = ps.Landscape ? new Rectangle(0,0,paper.Height,paper.Width) : new Rectangle(0,0,paper.Width,paper.Height);
		RectangleF area = ps.PrintableArea;
		if(ps.Landscape) area = new RectangleF(area.Y, area.X, area.Height, area.Width);
		wPx = b.Width * dpiX / 100.0;
		hPx = b.Height * dpiY / 100.0;
		offX = (ps.Landscape ? ps.HardMarginY : ps.HardMarginX) * dpiX / 100.0;
		offY = (ps.Landscape ? ps.HardMarginX : ps.HardMarginY) * dpiY / 100.0;
		wMm = (area.Width > 0 ? area.Width : b.Width) * 0.254;
		hMm = (area.Height > 0 ? area.Height : b.Height) * 0.254;
	  } else {
		// A new graphics on the same surface (the caller's one is busy while its hdc is out).
		using(Graphics g = Graphics.FromHdc(hdc)) {
		  dpiX = g.DpiX;
		  dpiY = g.DpiY;
		}
		Size s = Cairo.SurfaceSize(hdc);
		wPx = s.Width;
		hPx = s.Height;
		wMm = wPx * 25.4 / dpiX;
		hMm = hPx * 25.4 / dpiY;
	  }
	  switch(index) {
		case HORZSIZE: return (int)Math.Round(wMm);
		case VERTSIZE: return (int)Math.Round(hMm);
		case PHYSICALWIDTH: return (int)Math.Round(wPx);
		case PHYSICALHEIGHT: return (int)Math.Round(hPx);
		case PHYSICALOFFSETX: return (int)Math.Round(offX);
		case PHYSICALOFFSETY: return (int)Math.Round(offY);
		// Relative width and height of a device pixel.
		case ASPECTX: return (int)Math.Round(dpiY);
		case ASPECTY: return (int)Math.Round(dpiX);
	  }
	  return 0;
	}

	/// <summary>
	/// Mono's Unix printing keeps, for each PostScript surface it made, the page settings of the
	/// job (PrintingServicesUnix.doc_info, keyed by the surface's graphics handle).
	/// </summary>
	static PageSettings PrintedPage(IntPtr hdc) {
	  Type t = typeof(Graphics).Assembly.GetType("System.Drawing.Printing.PrintingServicesUnix");
	  FieldInfo f = t?.GetField("doc_info",BindingFlags.Static | BindingFlags.NonPublic);
	  Hashtable docs = f?.GetValue(null) as Hashtable;
	  if(docs == null || !docs.ContainsKey(hdc)) return null;
	  object doc = docs[hdc];
	  return doc.GetType().GetField("default_page_settings",BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(doc) as PageSettings;
	}

	public static int SetROP2(IntPtr hdc, int mode) {
	  int old;
	  if(!rop.TryGetValue(hdc,out old)) old = R2_COPYPEN;
	  if(mode == R2_COPYPEN) rop.Remove(hdc); else rop[hdc] = mode;
	  return old;
	}

	public static bool MoveToEx(IntPtr hdc, int x, int y, ref POINT pt) {
	  Point p;
	  if(!pos.TryGetValue(hdc,out p)) p = Point.Empty;
	  pt.x = p.X;
	  pt.y = p.Y;
	  pos[hdc] = new Point(x,y);
	  return true;
	}

	/// <summary>
	/// Draws with the device's pen (black, 1 px) from the current position; in R2_NOT mode it
	/// inverts the pixels under the line instead, so drawing the same line twice restores them.
	/// </summary>
	public static bool LineTo(IntPtr hdc, int x, int y) {
	  Point p;
	  if(!pos.TryGetValue(hdc,out p)) p = Point.Empty;
	  int mode;
	  if(rop.TryGetValue(hdc,out mode) && mode == R2_NOT) {
		Cairo.InvertLine(hdc,p.X,p.Y,x,y);
	  } else {
		using(Graphics g = Graphics.FromHdc(hdc))
		  g.DrawLine(Pens.Black,p.X,p.Y,x,y);
	  }
	  pos[hdc] = new Point(x,y);
	  return true;
	}
  }

  public static class User32 {
	/// <summary>
	/// Shifts the pixels of lprcScroll (clipped to lprcClip) by dx, dy. The uncovered strip keeps
	/// its old pixels, as with the Windows call when no update region is asked for.
	/// </summary>
	public static bool ScrollDC(IntPtr hDC, int dx, int dy, ref RECT lprcScroll, ref RECT lprcClip, int hrgnUpdate, int lprcUpdate) {
	  Rectangle src = Rectangle.FromLTRB(lprcScroll.left,lprcScroll.top,lprcScroll.right,lprcScroll.bottom);
	  Rectangle clip = Rectangle.FromLTRB(lprcClip.left,lprcClip.top,lprcClip.right,lprcClip.bottom);
	  Rectangle dst = Rectangle.Intersect(new Rectangle(src.X + dx,src.Y + dy,src.Width,src.Height),clip);
	  if(dst.Width <= 0 || dst.Height <= 0) return true;
	  Cairo.Shift(hDC,new Rectangle(dst.X - dx,dst.Y - dy,dst.Width,dst.Height),dx,dy);
	  return true;
	}
  }

  /// <summary>
  /// The cairo context behind a libgdiplus graphics handle and the few cairo calls used on it.
  /// </summary>
  static class Cairo {
	const string Lib = "libcairo.so.2";
	const int OPERATOR_SOURCE = 1, OPERATOR_DIFFERENCE = 23;
	const int SURFACE_IMAGE = 0, SURFACE_XLIB = 3, CONTENT_COLOR_ALPHA = 0x3000;

	[DllImport(Lib)] static extern int cairo_status(IntPtr cr);
	[DllImport(Lib)] static extern IntPtr cairo_get_target(IntPtr cr);
	[DllImport(Lib)] static extern void cairo_save(IntPtr cr);
	[DllImport(Lib)] static extern void cairo_restore(IntPtr cr);
	[DllImport(Lib)] static extern void cairo_identity_matrix(IntPtr cr);
	[DllImport(Lib)] static extern void cairo_reset_clip(IntPtr cr);
	[DllImport(Lib)] static extern void cairo_set_operator(IntPtr cr, int op);
	[DllImport(Lib)] static extern void cairo_set_source_rgb(IntPtr cr, double r, double g, double b);
	[DllImport(Lib)] static extern void cairo_set_line_width(IntPtr cr, double w);
	[DllImport(Lib)] static extern void cairo_set_antialias(IntPtr cr, int aa);
	[DllImport(Lib)] static extern void cairo_move_to(IntPtr cr, double x, double y);
	[DllImport(Lib)] static extern void cairo_line_to(IntPtr cr, double x, double y);
	[DllImport(Lib)] static extern void cairo_stroke(IntPtr cr);
	[DllImport(Lib)] static extern void cairo_rectangle(IntPtr cr, double x, double y, double w, double h);
	[DllImport(Lib)] static extern void cairo_fill(IntPtr cr);
	[DllImport(Lib)] static extern void cairo_paint(IntPtr cr);
	[DllImport(Lib)] static extern IntPtr cairo_create(IntPtr surface);
	[DllImport(Lib)] static extern void cairo_destroy(IntPtr cr);
	[DllImport(Lib)] static extern void cairo_set_source_surface(IntPtr cr, IntPtr surface, double x, double y);
	[DllImport(Lib)] static extern IntPtr cairo_surface_create_similar(IntPtr other, int content, int w, int h);
	[DllImport(Lib)] static extern void cairo_surface_destroy(IntPtr surface);
	[DllImport(Lib)] static extern void cairo_surface_flush(IntPtr surface);
	[DllImport(Lib)] static extern int cairo_surface_get_type(IntPtr surface);
	[DllImport(Lib)] static extern int cairo_image_surface_get_width(IntPtr surface);
	[DllImport(Lib)] static extern int cairo_image_surface_get_height(IntPtr surface);
	[DllImport(Lib)] static extern int cairo_xlib_surface_get_width(IntPtr surface);
	[DllImport(Lib)] static extern int cairo_xlib_surface_get_height(IntPtr surface);

	/// <summary>libgdiplus: struct _Graphics { GraphicsBackEnd backend; cairo_t *ct; ... }.</summary>
	static IntPtr Context(IntPtr hdc) {
	  if(hdc == IntPtr.Zero) throw new ArgumentException("hdc");
	  IntPtr ct = Marshal.ReadIntPtr(hdc,IntPtr.Size);
	  if(ct == IntPtr.Zero || cairo_status(ct) != 0) throw new InvalidOperationException("no drawing surface behind hdc");
	  return ct;
	}

	internal static Size SurfaceSize(IntPtr hdc) {
	  IntPtr s = cairo_get_target(Context(hdc));
	  switch(cairo_surface_get_type(s)) {
		case SURFACE_IMAGE: return new Size(cairo_image_surface_get_width(s),cairo_image_surface_get_height(s));
		case SURFACE_XLIB: return new Size(cairo_xlib_surface_get_width(s),cairo_xlib_surface_get_height(s));
	  }
	  return Size.Empty;
	}

	/// <summary>White drawn with the difference operator turns every pixel under the line into its inverse.</summary>
	internal static void InvertLine(IntPtr hdc, int x1, int y1, int x2, int y2) {
	  IntPtr ct = Context(hdc);
	  cairo_save(ct);
	  cairo_identity_matrix(ct);
	  cairo_reset_clip(ct);
	  cairo_set_antialias(ct,1);
	  cairo_set_operator(ct,OPERATOR_DIFFERENCE);
	  cairo_set_source_rgb(ct,1,1,1);
	  cairo_set_line_width(ct,1);
	  // A 1-px line covers whole pixels when it runs through their centres; the end pixel is not drawn, as in GDI.
	  if(y1 == y2) {
		int a = Math.Min(x1,x2), b = Math.Max(x1,x2);
		cairo_rectangle(ct,x1 <= x2 ? a : a + 1,y1,b - a,1);
		cairo_fill(ct);
	  } else if(x1 == x2) {
		int a = Math.Min(y1,y2), b = Math.Max(y1,y2);
		cairo_rectangle(ct,x1,y1 <= y2 ? a : a + 1,1,b - a);
		cairo_fill(ct);
	  } else {
		cairo_move_to(ct,x1 + 0.5,y1 + 0.5);
		cairo_line_to(ct,x2 + 0.5,y2 + 0.5);
		cairo_stroke(ct);
	  }
	  cairo_restore(ct);
	  cairo_surface_flush(cairo_get_target(ct));
	}

	/// <summary>Copies the pixels of src through a scratch surface to src moved by dx, dy.</summary>
	internal static void Shift(IntPtr hdc, Rectangle src, int dx, int dy) {
	  IntPtr ct = Context(hdc);
	  IntPtr target = cairo_get_target(ct);
	  cairo_surface_flush(target);
	  IntPtr tmp = cairo_surface_create_similar(target,CONTENT_COLOR_ALPHA,src.Width,src.Height);
	  IntPtr c = cairo_create(tmp);
	  cairo_set_operator(c,OPERATOR_SOURCE);
	  cairo_set_source_surface(c,target,-src.X,-src.Y);
	  cairo_paint(c);
	  cairo_destroy(c);
	  cairo_save(ct);
	  cairo_identity_matrix(ct);
	  cairo_reset_clip(ct);
	  cairo_set_operator(ct,OPERATOR_SOURCE);
	  cairo_set_source_surface(ct,tmp,src.X + dx,src.Y + dy);
	  cairo_rectangle(ct,src.X + dx,src.Y + dy,src.Width,src.Height);
	  cairo_fill(ct);
	  cairo_restore(ct);
	  cairo_surface_flush(target);
	  cairo_surface_destroy(tmp);
	}
  }
}

/*
 * Caches OpenGL textures made from map symbol images in one static table shared by every instance.
 * Each key is a string built from the symbol's style or image source, plus size and opacity. On a
 * miss, each getter renders or loads the bitmap, uploads it through HelperOGL.UploadGI and stores
 * the texture id with the bitmap's pixel size. On a hit, it returns the stored pair without
 * uploading again.
 */
using Eto.Drawing;
using Eto.Forms;
using BelviVo;
using LanraVia.Qmv;
using LanraVia.Db.Style;
using System;
using System.Collections.Concurrent;

namespace SylaNor.Maps.OTK
{
   public class TextureCache : IDisposable
   {
      // Texture cache given symbol
      static LanraVia.ObjectCache<string, Tuple<int, SizeF>> _textureCache = new LanraVia.ObjectCache<string, Tuple<int, SizeF>>();

      public static int GetImageForSvg(object symbol, int opacity, out SizeF size)
      {
         // The style text and the opacity, joined by a four-bar separator, form the key; opacity
         // only tells entries apart and is not passed to the bitmap creation.
         string key = ((LanraVia.Db.IMarkStyle)symbol).GetStyleToString() + @"||||" + opacity;
         if(!_textureCache.ContainsKey(key))
         {      
            var image = QvxApp.StyleFactory.GetBitmap((LanraVia.Db.IMarkStyle)symbol, 0f, "");
            var texture_id = HelperOGL.UploadGI(image);
            _textureCache.AddItem(key, Tuple.Create<int, Eto.Drawing.SizeF>(texture_id, new Eto.Drawing.SizeF(image.Width, image.Height)));
         }
         var tup = _textureCache[key];
         size = tup.Item2;
         return tup.Item1;
      }
      public static int GetImage(object symbol, int opacity, int new_size, out SizeF size)
      {
         // new_size is padded to four digits, e.g. 32 gives "0032", so one image at different
         // sizes gets separate textures.
         string key = ((SingleStyle)symbol).ImageSrc + "||||" + new_size.ToString("0000") + @"||||" + opacity;
         
         if (!_textureCache.ContainsKey(key))
         {
            // The bitmap is disposed once uploaded; only the texture id and the bitmap's width and
            // height are kept.
            using (var image = BelviVo.UI.EtoHelper.LoadBitmap(((SingleStyle)symbol).Image, ((SingleStyle)symbol).ImageSrc, new_size))
            {
               var texture_id = HelperOGL.UploadGI(image);
               _textureCache.AddItem(key, Tuple.Create<int, Eto.Drawing.SizeF>(texture_id, new Eto.Drawing.SizeF(image.Width, image.Height)));
            }
         }
         var tup = _textureCache[key];
         size = tup.Item2;
         return tup.Item1;
      }

      /// <summary>
      /// Frees every texture in the static cache, so any instance's disposal affects all users;
      /// the cache is emptied, so later requests upload their images again.
      /// </summary>
      public void Dispose()
      {
         // Each stored tuple holds the texture id in Item1; a copy is passed by ref to the delete
         // helper.
         foreach (var i in _textureCache.Values)
         {
            int texture_id = i.Item1;
            HelperOGL.DeleteTexture(ref texture_id);
         }
         _textureCache.Dispose();
      }

   }
}

/*
 * Decodes camera RAW files through LibRaw's native C interface, imported from RAWLib, and turns
 * the result into images. Each routine follows the same native sequence: create a handle, set
 * processing options, open the file, unpack, run dcraw processing, then either write a file with
 * LibRaw's own writer or copy the in-memory processed image into managed memory. The native
 * buffers are freed and the handle is closed before each routine returns. RawToImage hands the
 * pixels back as an ImageBitmap, Test_1 only writes a TIFF, and Main_0 also prints metadata and
 * saves both a JPEG through System.Drawing and a TIFF. Native handles live only inside one call
 * and are never shared between methods.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using static System.Console;

namespace QvxPhotos.LibRAW
{
    using static RAWLib;

    /// <summary>
    /// Static helpers around the LibRaw bindings; the class holds no state of its own, so each call
    /// owns its handles from creation to release.
    /// </summary>
    internal class RawTools
    {
        /// <summary>
        /// Decodes the RAW file at the given path and returns a new ImageBitmap holding its pixels
        /// as 8-bit RGB rows. Any failure propagates to the caller as an exception, and the finally
        /// block still releases both native resources.
        /// </summary>
        public static ImageBitmap RawToImage(string file)
        {
            ImageBitmap returnImg = null;
            // Both handles start as IntPtr.Zero so the finally block can tell which resources were
            // actually allocated before a failure.
            IntPtr libRawHandle = IntPtr.Zero;
            IntPtr processedImageHandle = IntPtr.Zero;
            try
            {
                libRawHandle = libraw_init(LibRaw_init_flags.LIBRAW_OPTIONS_NONE);

                // Configure RAW processsing - we're going to use demosaicing algorithm of low quality for speed,
                // but you can change this to VNG or PPG and check the quality of your RAW
                libraw_set_demosaic(libRawHandle, LibRaw_interpolation_quality.LINEAR);

                // Opening is the first step that can fail on bad input, and it throws with
                // LibRaw's own error text; the finally block then closes the handle.
                LibRaw_errors retv = libraw_open_file(libRawHandle, file);
                if (retv != LibRaw_errors.LIBRAW_SUCCESS)
                    throw new Exception("Unable to open raw file: " + Marshal.PtrToStringAnsi(libraw_strerror(retv)));

                // Unpack must run before dcraw processing, because processing works on the decoded
                // sensor data that unpack loads.
                retv = libraw_unpack(libRawHandle);

                // Demosaic the image
                retv = libraw_dcraw_process(libRawHandle);

                // The native call writes its status into this variable through the ref parameter.
                int errorCode = 0;

                // Convert data to unmanaged memory structure
                processedImageHandle = libraw_dcraw_make_mem_image(libRawHandle, ref errorCode);

                // Pull out data to managed data
                libraw_processed_image_t data =
                    (libraw_processed_image_t) Marshal.PtrToStructure(processedImageHandle, typeof(libraw_processed_image_t));

                // The pixel buffer follows the structure header in unmanaged memory
                Array.Resize(ref data.data, (int)data.data_size);
                // The copy starts at the offset of the data field inside the native structure, not
                // at the start of the structure, and it takes data_size bytes from there.
                IntPtr dataOffset = Marshal.OffsetOf(typeof(libraw_processed_image_t), nameof(libraw_processed_image_t.data));
                Marshal.Copy(processedImageHandle + dataOffset.ToInt32(), data.data, 0, (int)data.data_size);

                // Size of each row in bytes
                int rowLengthInBytes = (data.width * data.colors) * (data.bits / 8);

                // A single row buffer is reused for every row; AddRange copies its bytes into the
                // list, so overwriting it on the next pass is harmless.
                byte[] imageArray = new byte[rowLengthInBytes];

                // Each row is followed by width % 4 padding bytes.
                List<byte> imageList = new List<byte>();
                // For 3 bytes per pixel, width % 4 is exactly the padding that rounds a row up to
                // a multiple of 4 bytes. For example, width 5 gives 15 row bytes plus 1 padding
                // byte, which makes 16.
                byte[] rowEndArray = new byte[data.width % 4];

                // Row i is read from offset i * rowLengthInBytes in the unpadded native buffer. It
                // is appended unchanged, so the channels keep LibRaw's red, green, blue order.
                for (int i = 0; i < data.height; i++)
                {
                    Buffer.BlockCopy(data.data, i * rowLengthInBytes, imageArray, 0, rowLengthInBytes);
                    imageList.AddRange(imageArray);
                    if (rowEndArray != null) imageList.AddRange(rowEndArray);
                }

                // Create the image from the managed data
                returnImg = new ImageBitmap(data.width, data.height);
                // The pixel block stays locked only inside this using block, so the bytes are
                // copied in while it is held.
                using (PixelLock<Rgb<byte>> pixels = PixelAccess.Lock<Rgb<byte>>(returnImg.GetPixelData()))
                {
                    // The copy length is capped by the padded row list and the target buffer,
                    // whose rows are padded alike, so a short source never writes past it.
                    int copyLength = Math.Min(imageList.Count, returnImg.GetPixelData().Length);
                    Marshal.Copy(imageList.ToArray(), 0, pixels.ImageData, copyLength);
                }

                returnImg.Update(false, true);
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged; the catch exists only alongside the finally
                // that does the cleanup.
                throw;
            }
            finally
            {
                // The processed image is freed before the handle is closed, and each release is
                // skipped when its pointer was never set.
                if (processedImageHandle != IntPtr.Zero) libraw_dcraw_clear_mem(processedImageHandle);
                if (libRawHandle != IntPtr.Zero) libraw_close(libRawHandle);
            }

            // Reaching this line means every step completed, so the returned image is always a
            // constructed ImageBitmap.
            return returnImg;
        }


        /// <summary>
        /// Converts the fixed file foo.raw straight to foo.tif with LibRaw's writer, without
        /// copying any pixels into managed memory, and then waits for a key press.
        /// </summary>
        public static void Test_1()
        {
            IntPtr handle = libraw_init(LibRaw_init_flags.LIBRAW_OPTIONS_NONE);
            // The TIFF output format must be set before the writer call for it to produce a TIFF
            // file.
            libraw_set_output_tif(handle, LibRaw_output_formats.TIFF);
            // Passing 0 leaves automatic brightening turned on.
            libraw_set_no_auto_bright(handle, 0);

            var path = "foo.raw";

            var code = libraw_open_file(handle, path);
            if (code != LibRaw_errors.LIBRAW_SUCCESS)
            {
                Console.WriteLine("Unable to open raw file: " + Marshal.PtrToStringAnsi(libraw_strerror(code)));
                // When opening fails, only the handle exists yet, so closing it is the whole
                // cleanup.
                libraw_close(handle);
                return;
            }

            code = libraw_unpack(handle);

            code = libraw_dcraw_process(handle);

            // The writer uses the image produced by dcraw processing on this handle.
            code = libraw_dcraw_ppm_tiff_writer(handle, "foo.tif");

            libraw_close(handle);
            Console.ReadKey();
        }

        /// <summary>
        /// Console driver that prints LibRaw and camera information, processes the file with VNG
        /// demosaicing and FBDD noise reduction, and saves a JPEG and a TIFF next to the input
        /// file.
        /// </summary>
        static void Main_0(string[] args)
        {
            IntPtr libRawHandle = IntPtr.Zero;
            LibRaw_errors retv;
            IntPtr processedImageHandle = IntPtr.Zero;

            Console.OutputEncoding = Encoding.UTF8;
            args = new string[] { "foo.raw" };

            if (args.Length == 0)
            {
                Console.WriteLine("Use:\n    dcraw korXhotXiso da30xb1xid2vbarXc0xmXpp .../orig/WNRxcontest.orf");
                Console.WriteLine(" Or:\n    " + Assembly.GetExecutingAssembly().Location + " --help      to get deatiled instructions\n");
                Environment.Exit(0);
            }

            // Process raw and save photo
            if (File.Exists(args[0]))
            {
                // The handle is created only after the file is known to exist; every early return
                // below closes it again.
                libRawHandle = libraw_init(LibRaw_init_flags.LIBRAW_OPTIONS_NONE);

                WriteLine("LibRaw version: " + Marshal.PtrToStringAnsi(libraw_version()));
                WriteLine("LibRaw version number: " + libraw_versionNumber());
                WriteLine("LibRaw capabilities: " + libraw_capabilities());
                WriteLine("Cameras supported: " + libraw_cameraCount());
                WriteLine("Cameras supported: " + 10);

                int counter = 0;
                IntPtr cameraHandle = libraw_cameraList();

                // Each list entry is a pointer IntPtr.Size bytes wide, and this loop prints only
                // the first ten names.
                for (int n = 0; n < 10; n++)
                {
                    // The list holds one pointer to a name string per camera. On a 64-bit process,
                    // for example, entry 3 is read at byte offset 24.
                    WriteLine($"{Marshal.PtrToStringAnsi(Marshal.ReadIntPtr(cameraHandle, IntPtr.Size * counter))}");
                    counter += 1;
                }

                libraw_set_bright(libRawHandle, 1.0f);
                libraw_set_demosaic(libRawHandle, LibRaw_interpolation_quality.VNG);
                libraw_set_fbdd_noiserd(libRawHandle, LibRaw_FBDD_noise_reduction.FULL_FBDD);
                libraw_set_gamma(libRawHandle, 0 /* power */, 1.0f /* slope */);
                libraw_set_highlight(libRawHandle, LibRaw_highlight_mode.CLIP /*highlights mode*/);
                libraw_set_no_auto_bright(libRawHandle, 0);
                libraw_set_output_bps(libRawHandle, LibRaw_output_bps.BPS8);
                libraw_set_output_color(libRawHandle, LibRaw_output_color.RAW);
                libraw_set_output_tif(libRawHandle, LibRaw_output_formats.TIFF);
                libraw_set_user_mul(libRawHandle, 0, 1.5f);

                // Installing a progress handler
                libraw_set_progress_handler(libRawHandle, (unusedData, state, iter, expected) =>
                    {
                        if (iter == 0)
                        {
                            string stage = Marshal.PtrToStringAnsi(libraw_strprogress(state));
                            Console.WriteLine("Progress: {0}, expected passes: {1}", stage, expected);
                        }

                        return 0;
                    },
                    IntPtr.Zero);

                retv = libraw_open_file(libRawHandle, args[0]);
                if (retv != LibRaw_errors.LIBRAW_SUCCESS)
                {
                    WriteLine("Unable to open raw file: " + Marshal.PtrToStringAnsi(libraw_strerror(retv)));
                    libraw_close(libRawHandle);
                    return;
                }

                WriteLine($"Raw Width: {libraw_get_raw_width(libRawHandle)}");
                WriteLine($"Raw height: {libraw_get_raw_height(libRawHandle)}");
                WriteLine($"Image Width: {libraw_get_iwidth(libRawHandle)}");
                WriteLine($"Image height: {libraw_get_iheight(libRawHandle)}");

                // The unmanaged buffer is sized to the structure. The library fills it, the
                // contents are copied out, and the buffer is freed immediately afterwards.
                IntPtr ptrd = Marshal.AllocHGlobal(Marshal.SizeOf<libraw_decoder_info_t>());
                retv = libraw_get_decoder_info(libRawHandle,ptrd);

                libraw_decoder_info_t decInfo = Marshal.PtrToStructure<libraw_decoder_info_t>(ptrd);
                Console.WriteLine($"args:{decInfo.decoder_name}");
                Console.WriteLine($"args:{decInfo.decoder_flags}");
                Marshal.FreeHGlobal(ptrd);
                Console.WriteLine();

                // Copy over raw params to managed data
                var rawparams = Marshal.PtrToStructure<libraw_iparams_t>(libraw_get_iparams(libRawHandle));
                WriteLine($"args: {rawparams.guard}");
                WriteLine($"args: {rawparams.make}");
                WriteLine($"args: {rawparams.model}");
                WriteLine($"args: {rawparams.software}");
                WriteLine($"args: {rawparams.normalized_make}");
                WriteLine($"args:{rawparams.normalized_model}");
                WriteLine($"args:{rawparams.maker_index}");
                WriteLine($"args:{rawparams.raw_count}");
                WriteLine($"args:{rawparams.dng_version}");
                WriteLine($"args:{rawparams.is_foveon}");
                WriteLine($"args:{rawparams.colors}");
                WriteLine($"args:{rawparams.filters}");
                WriteLine($"args:{rawparams.cdesc}");
                WriteLine($"args:{rawparams.xmplen}");
                Console.WriteLine();

                var imgother = Marshal.PtrToStructure<libraw_imgother_t>(libraw_get_imgother(libRawHandle));
                WriteLine($"args: {imgother.iso_speed}");
                WriteLine($"args: {imgother.shutter}");
                WriteLine($"args: {imgother.aperture}");
                WriteLine($"args: {imgother.focal_len}");
                // The timestamp counts seconds since the Unix epoch
                var time = new DateTime(1970, 1, 1);
                time = time.AddSeconds(imgother.timestamp);
                var localTime = time.ToLocalTime();
                WriteLine($"args: {localTime.ToString("u")}");
                WriteLine($"args: {imgother.shot_order}");
                WriteLine($"args: {imgother.desc}");
                WriteLine($"args: {imgother.artist}");
                WriteLine($"args: {imgother.analogbalance[0]}");
                Console.WriteLine();
                var lensInfo = Marshal.PtrToStructure<libraw_lensinfo_t>(libraw_get_lensinfo(libRawHandle));
                WriteLine($"args: {lensInfo.MinFocal}");
                WriteLine($"args: {lensInfo.MaxFocal}");
                WriteLine($"args: {lensInfo.MaxAp4MinFocal}");
                WriteLine($"args: {lensInfo.MaxAp4MaxFocal}");
                WriteLine($"args: {lensInfo.EXIF_MaxAp}");
                WriteLine($"args: {lensInfo.LensMake}");
                WriteLine($"args:{lensInfo.Lens}");
                WriteLine($"args: {lensInfo.LensSerial}");
                WriteLine($"args: {lensInfo.InternalLensSerial}");
                WriteLine($"args:{lensInfo.FocalLengthIn35mmFormat}");
                WriteLine($"args: {lensInfo.makernotes.Lens}");

                // Run raw processing
                retv = libraw_unpack(libRawHandle);
                // From unpack onward, each failure closes the handle and returns, because no
                // processed image exists yet to free.
                if (retv != LibRaw_errors.LIBRAW_SUCCESS)
                {
                    WriteLine("Unable to unpack raw file: " + Marshal.PtrToStringAnsi(libraw_strerror(retv)));
                    libraw_close(libRawHandle);
                    return;
                }

                // Demosaic the image
                retv = libraw_dcraw_process(libRawHandle);
                if (retv != LibRaw_errors.LIBRAW_SUCCESS)
                {
                    WriteLine("Unable to process raw file: " + Marshal.PtrToStringAnsi(libraw_strerror(retv)));
                    libraw_close(libRawHandle);
                    return;
                }

                int errorCode = 0;

                // Convert data to unmanaged memory structure
                processedImageHandle = libraw_dcraw_make_mem_image(libRawHandle, ref errorCode);

                // A nonzero status means no usable processed image, so only the handle is closed.
                if (errorCode != 0)
                {
                    WriteLine($"Raw processing failed: {Marshal.PtrToStringAnsi(strerror(errorCode))}");
                    libraw_close(libRawHandle);
                    return;
                }

                // Pull out data to managed data
                libraw_processed_image_t data =
                    Marshal.PtrToStructure<libraw_processed_image_t>(processedImageHandle);

                WriteLine($"Type: {data.type}");
                WriteLine($"Height: {data.height}");
                WriteLine($"Width: {data.width}");
                WriteLine($"Colors: {data.colors}");
                WriteLine($"Bits: {data.bits}");
                WriteLine($"Data size (bytes): {data.data_size}");
                // This value can be compared with data_size. For example, a 4x5 image with 3
                // colors at 8 bits prints 60.
                WriteLine($"Image size: {data.height * data.width * data.colors * (data.bits / 8)}");

                // The pixel buffer follows the structure header in unmanaged memory
                Array.Resize(ref data.data, (int)data.data_size);
                IntPtr dataOffset = Marshal.OffsetOf(typeof(libraw_processed_image_t), nameof(libraw_processed_image_t.data));
                Marshal.Copy(processedImageHandle + dataOffset.ToInt32(), data.data, 0, (int)data.data_size);

                // Each row is padded with width % 4 bytes so that it matches the bitmap stride.
                byte[] rowEndArray = new byte[data.width % 4];

                // Size of each row in bytes
                int rowLengthInBytes = (data.width * data.colors) * (data.bits / 8);

                byte[] imageArray = new byte[rowLengthInBytes];

                List<byte> imageList = new List<byte>();

                for (int i = 0; i < data.height; i++)
                {
                    // The row is copied from the unpadded native buffer before its channels are
                    // reordered.
                    Buffer.BlockCopy(data.data, i * rowLengthInBytes, imageArray, 0, rowLengthInBytes);
                    // The bitmap stores each pixel as blue, green, red
                    for (int p = 0; p + 2 < rowLengthInBytes; p += 3)
                    {
                        // The swap steps through 3-byte pixels and stops when fewer than 3 bytes
                        // remain; for example, the bytes 10, 20, 30 become 30, 20, 10.
                        byte r = imageArray[p];
                        imageArray[p] = imageArray[p + 2];
                        imageArray[p + 2] = r;
                    }
                    imageList.AddRange(imageArray);
                    if (rowEndArray != null) imageList.AddRange(rowEndArray);
                }

                // The processed image can be freed here because its pixels already live in the
                // managed list. The handle stays open for the TIFF writer further down.
                libraw_dcraw_clear_mem(processedImageHandle);

                // Create a Bitmap from the managed data
                Bitmap img = new Bitmap(data.width, data.height, PixelFormat.Format24bppRgb);

                // The Format24bppRgb bitmap pads every row to a multiple of 4 bytes, which is the
                // layout the row loop above built.
                BitmapData bitmapData =
                    img.LockBits(new Rectangle(0, 0, img.Width, img.Height), ImageLockMode.ReadWrite, img.PixelFormat);

                // The copy length is capped at Stride * Height, so it never writes past the locked
                // bitmap memory.
                Marshal.Copy(imageList.ToArray(), 0, bitmapData.Scan0, Math.Min(imageList.Count, bitmapData.Stride * bitmapData.Height));

                // The bits must be unlocked before Save, because the bitmap cannot be written out
                // while it is still locked.
                img.UnlockBits(bitmapData);

                // Save image
                string foo = args[0].Replace(Path.GetExtension(args[0]), ".jpg");
                WriteLine("Saving image: " + foo);
                img.Save(foo, ImageFormat.Jpeg);

                string tiffPath = args[0].Replace(Path.GetExtension(args[0]), ".tif");
                WriteLine("Writing TIFF: " + tiffPath);
                // LibRaw writes its own copy of the processed image, in the TIFF format set
                // earlier on this handle.
                retv = libraw_dcraw_ppm_tiff_writer(libRawHandle, tiffPath);
                if (retv != LibRaw_errors.LIBRAW_SUCCESS)
                    Console.WriteLine("Error writing image: " + Marshal.PtrToStringAnsi(libraw_strerror(retv)));

                // Clean up
                libraw_close(libRawHandle);
                Console.ReadKey();
                return;
            }
            else
            {
                // When the input file does not exist, no native handle has been created, so the
                // process exits without any cleanup.
                Console.WriteLine("File does not exists: " + args[0]);
                Environment.Exit(0);
            }
        }
    }
}

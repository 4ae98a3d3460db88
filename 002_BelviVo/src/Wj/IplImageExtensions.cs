/*
 * Converts between j1X images and IplImage in both directions, using two lookup tables that the
 * static constructor builds once. ToIplImage gives the IplImage constructor a delegate that maps
 * an image's color type to a depth through imageTypes. ToImage goes the other way: it uses channel
 * count and depth as the key into imageFactories, which picks a factory that hands the IplImage's
 * data pointer, size and stride to a J19 of the matching color type. The two tables must stay
 * inverse to each other, or a round trip either lands on a different color type or fails its
 * lookup.
 */
namespace Wj {
    using System;
    using System.Collections.Generic;
    using Galtevio;
    
    public static class IplImageExtensions {
        
        /// <summary>
        /// Maps each of 21 color types (s3F, Luminance and H3X over seven element types) to its
        /// channel count and depth. s3F has 3 channels, Luminance 1 and H3X 4.
        /// </summary>
        private static Dictionary<Type, ImageType> imageTypes;
        
        /// <summary>
        /// Inverse of imageTypes: each of its 21 keys maps to a factory for the color type that
        /// imageTypes maps to that same key, so a new color type must be added to both tables.
        /// </summary>
        private static Dictionary<ImageType, ImageFactory> imageFactories;
        
        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so a repeated type or channel-depth pair here
        /// makes the type initializer fail. Every later use of this class then throws
        /// TypeInitializationException.
        /// </summary>
        static IplImageExtensions() {
            imageTypes = new Dictionary<Type, ImageType>();
            imageTypes.Add(typeof(s3F<float>), new ImageType(3, IplImage.Obo.Depth32F));
            imageTypes.Add(typeof(Luminance<float>), new ImageType(1, IplImage.Obo.Depth32F));
            imageTypes.Add(typeof(H3X<float>), new ImageType(4, IplImage.Obo.Depth32F));
            imageTypes.Add(typeof(s3F<byte>), new ImageType(3, IplImage.Obo.Depth8U));
            imageTypes.Add(typeof(Luminance<byte>), new ImageType(1, IplImage.Obo.Depth8U));
            imageTypes.Add(typeof(H3X<byte>), new ImageType(4, IplImage.Obo.Depth8U));
            imageTypes.Add(typeof(s3F<ushort>), new ImageType(3, IplImage.Obo.Depth16U));
            imageTypes.Add(typeof(Luminance<ushort>), new ImageType(1, IplImage.Obo.Depth16U));
            imageTypes.Add(typeof(H3X<ushort>), new ImageType(4, IplImage.Obo.Depth16U));
            imageTypes.Add(typeof(s3F<short>), new ImageType(3, IplImage.Obo.Depth16S));
            imageTypes.Add(typeof(Luminance<short>), new ImageType(1, IplImage.Obo.Depth16S));
            imageTypes.Add(typeof(H3X<short>), new ImageType(4, IplImage.Obo.Depth16S));
            imageTypes.Add(typeof(s3F<sbyte>), new ImageType(3, IplImage.Obo.Depth8S));
            imageTypes.Add(typeof(Luminance<sbyte>), new ImageType(1, IplImage.Obo.Depth8S));
            imageTypes.Add(typeof(H3X<sbyte>), new ImageType(4, IplImage.Obo.Depth8S));
            imageTypes.Add(typeof(s3F<int>), new ImageType(3, IplImage.Obo.Depth32S));
            imageTypes.Add(typeof(Luminance<int>), new ImageType(1, IplImage.Obo.Depth32S));
            imageTypes.Add(typeof(H3X<int>), new ImageType(4, IplImage.Obo.Depth32S));
            imageTypes.Add(typeof(s3F<double>), new ImageType(3, IplImage.Obo.Depth64F));
            imageTypes.Add(typeof(Luminance<double>), new ImageType(1, IplImage.Obo.Depth64F));
            imageTypes.Add(typeof(H3X<double>), new ImageType(4, IplImage.Obo.Depth64F));
            
            imageFactories = new Dictionary<ImageType, ImageFactory>();
            imageFactories.Add(new ImageType(3, IplImage.Obo.Depth32F), ImageFactory.Create<s3F<float>>());
            imageFactories.Add(new ImageType(1, IplImage.Obo.Depth32F), ImageFactory.Create<Luminance<float>>());
            imageFactories.Add(new ImageType(4, IplImage.Obo.Depth32F), ImageFactory.Create<H3X<float>>());
            imageFactories.Add(new ImageType(3, IplImage.Obo.Depth8U), ImageFactory.Create<s3F<byte>>());
            imageFactories.Add(new ImageType(1, IplImage.Obo.Depth8U), ImageFactory.Create<Luminance<byte>>());
            imageFactories.Add(new ImageType(4, IplImage.Obo.Depth8U), ImageFactory.Create<H3X<byte>>());
            imageFactories.Add(new ImageType(3, IplImage.Obo.Depth16U), ImageFactory.Create<s3F<ushort>>());
            imageFactories.Add(new ImageType(1, IplImage.Obo.Depth16U), ImageFactory.Create<Luminance<ushort>>());
            imageFactories.Add(new ImageType(4, IplImage.Obo.Depth16U), ImageFactory.Create<H3X<ushort>>());
            imageFactories.Add(new ImageType(3, IplImage.Obo.Depth16S), ImageFactory.Create<s3F<short>>());
            imageFactories.Add(new ImageType(1, IplImage.Obo.Depth16S), ImageFactory.Create<Luminance<short>>());
            imageFactories.Add(new ImageType(4, IplImage.Obo.Depth16S), ImageFactory.Create<H3X<short>>());
            imageFactories.Add(new ImageType(3, IplImage.Obo.Depth8S), ImageFactory.Create<s3F<sbyte>>());
            imageFactories.Add(new ImageType(1, IplImage.Obo.Depth8S), ImageFactory.Create<Luminance<sbyte>>());
            imageFactories.Add(new ImageType(4, IplImage.Obo.Depth8S), ImageFactory.Create<H3X<sbyte>>());
            imageFactories.Add(new ImageType(3, IplImage.Obo.Depth32S), ImageFactory.Create<s3F<int>>());
            imageFactories.Add(new ImageType(1, IplImage.Obo.Depth32S), ImageFactory.Create<Luminance<int>>());
            imageFactories.Add(new ImageType(4, IplImage.Obo.Depth32S), ImageFactory.Create<H3X<int>>());
            imageFactories.Add(new ImageType(3, IplImage.Obo.Depth64F), ImageFactory.Create<s3F<double>>());
            imageFactories.Add(new ImageType(1, IplImage.Obo.Depth64F), ImageFactory.Create<Luminance<double>>());
            imageFactories.Add(new ImageType(4, IplImage.Obo.Depth64F), ImageFactory.Create<H3X<double>>());
        }
        
        public static IplImage ToIplImage(this object image) {
            // The cast throws InvalidCastException for anything that is not a j1X. A null passes
            // the cast and then fails with NullReferenceException when the constructor reads
            // image.ColorInfo.
            return new IplImage(((j1X)(image)), channelType => {
                ImageType imageType;
                // A color type not in imageTypes, such as s3F<long>, throws here, so no IplImage
                // is returned.
                if (!imageTypes.TryGetValue(channelType, out imageType)) {
                    throw new Exception((string)SJ0.Q903(176700));
                }
                return imageType.Depth;
            });
        }
        
        public static j1X ToImage(this IplImage image, Action<object> destructor = null) {
            // Struct equality compares every field, so only an all-default IplImage returns null,
            // such as the one FromPointer gives for a zero pointer. A struct with any field set
            // goes on to the lookup.
            if (image.Equals(default(IplImage))) {
                return null;
            }
            // The indexer throws KeyNotFoundException for a channel-depth pair that is not in the
            // table, for example 2 channels. The factory passes the IplImage and the destructor to
            // the new J19 along with the pixel pointer, width, height and stride.
            return imageFactories[new ImageType(image.ChannelCount, image.Depth)].CreateImage(image, destructor);
        }
        
        /// <summary>
        /// Serves as the dictionary key, made of channel count and depth. The default comparer uses
        /// its IEquatable Equals and GetHashCode, so two instances built separately with the same
        /// values find the same entry.
        /// </summary>
        private class ImageType : IEquatable<ImageType> {
            
            private int channelCount;
            
            private IplImage.Obo depth;
            
            public ImageType(int channelCount, IplImage.Obo depth) {
                this.ChannelCount = channelCount;
                this.Depth = depth;
            }
            
            public int ChannelCount {
                get {
                    return this.channelCount;
                }
                private set {
                    this.channelCount = value;
                }
            }
            
            public IplImage.Obo Depth {
                get {
                    return this.depth;
                }
                private set {
                    this.depth = value;
                }
            }
            
            public bool Equals(ImageType other) {
                if (other.ChannelCount != this.ChannelCount) {
                    return false;
                }
                if (other.Depth != this.Depth) {
                    return false;
                }
                return true;
            }
            
            /// <summary>
            /// XOR of the two values: equal keys always give equal hashes, while different pairs
            /// may collide and are then told apart by Equals.
            /// </summary>
            public override int GetHashCode() {
                return (this.ChannelCount ^ ((int)(this.Depth)));
            }
        }
        
        private class ImageFactory {
            
            private Type colorType;
            
            private Func<IplImage, Action<object>, j1X> createImage;
            
            private ImageFactory() {
            }
            
            public static ImageFactory Create<TColor>()
                        where TColor : struct, G3P {
                ImageFactory factory = new ImageFactory();
                factory.ColorType = typeof(TColor);
                // The lambda depends only on TColor, so the static constructor builds one factory
                // per color type and every conversion reuses it. Each call to the lambda creates a
                // new J19<TColor>.
                factory.CreateImage = (iplImage, destructor) => 
                    new J19<TColor>(iplImage.ImageData, iplImage.Width, iplImage.Height, iplImage.WidthStep, iplImage, destructor);
                return factory;
            }
            
            public Type ColorType {
                get {
                    return this.colorType;
                }
                private set {
                    this.colorType = value;
                }
            }
            
            public Func<IplImage, Action<object>, j1X> CreateImage {
                get {
                    return this.createImage;
                }
                private set {
                    this.createImage = value;
                }
            }
        }
    }
}

/*
 * Wraps a native product record by pointer and reads each field on demand through Module1.
 * Description copies the returned text into a new managed string, and ProtocolCapabilities builds
 * a new wrapper on every access.
 */
namespace GarXface
{
    unsafe public class ProductData
    {
        private GarXface4.ProductData* m_pProductData;
        
        unsafe internal ProductData(GarXface4.ProductData* pProductData)
        {
            m_pProductData = pProductData;
        }

        /// <summary>
        /// Leaves the pointer null, so any property read on such an instance passes null to
        /// Module1.
        /// </summary>
        unsafe internal ProductData()
        {

        }

        unsafe public string Description
        {
            get
            {
                return new string(Module1.nf(m_pProductData));
            }
        }

        unsafe public int ProductID
        {
            get
            {
                return Module1.ng(m_pProductData);
            }
        }

        unsafe public float SwVersion
        {
            get
            {
                return Module1.nh(m_pProductData);
            }
        }

        unsafe public ProtocolCapabilities ProtocolCapabilities
        {
            get
            {
                return new ProtocolCapabilities(Module1.ni(m_pProductData));
            }
        }
    }
}

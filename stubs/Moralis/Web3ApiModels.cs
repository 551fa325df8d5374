// Stand-in for the Moralis Web3 API models namespace (src only imports it): an NFT owner row. Not the vendor's code.
namespace MoralisUnity.Web3Api.Models
{
    public class NftOwner
    {
    }
}
